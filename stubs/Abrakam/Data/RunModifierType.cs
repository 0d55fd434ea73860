// Roguebook stand-in: the run modifiers that the plugin names.
namespace Abrakam.Data.Runs
{
    public enum RunModifierType
    {
        GOLDEN_FAERIE_TO_ADD,
        MUST_REVEAL_FAERIES,
        GOLDEN_FAERIE_LOCK_BRUSH_AND_INKS,
        RUNE_OF_SIGHT_MULTIPLIER,
        NO_TOWER,
        NO_PATH_TO_BOSS,
        LANTERN_FAERIES_TO_ADD,
        NO_RUNE_OF_SIGHT,
        PAGE_GAIN_MULTIPLIER
    }
}
