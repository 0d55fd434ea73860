// Build step of the Roguebook stand-in: renames the compiler's closure classes to the names that the game's build gives them,
// which the plugin finds by reflection. The closure is known by its lambda's method name, so running it twice changes nothing.
using System.Collections.Generic;
using System.Linq;
using Mono.Cecil;

namespace ClosureNames
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var names = new Dictionary<string, string>
            {
                ["<LaunchTournamentRunSetup>b__0"] = "<>c__DisplayClass54_0",
                ["<OnMapSetup>b__0"] = "<>c__DisplayClass28_0"
            };
            using (var module = ModuleDefinition.ReadModule(args[0], new ReaderParameters { ReadWrite = true }))
            {
                foreach (var closure in module.Types.SelectMany(type => type.NestedTypes))
                {
                    foreach (var method in closure.Methods.Where(method => names.ContainsKey(method.Name)))
                    {
                        closure.Name = names[method.Name];
                    }
                }
                module.Write();
            }
        }
    }
}
