// Roguebook stand-in: an epilogue challenge.
namespace Abrakam.Common
{
    public class ChallengeModel
    {
        public ChallengeModel(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }
}
