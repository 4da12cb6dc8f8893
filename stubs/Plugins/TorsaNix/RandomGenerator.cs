/*
 * Stands in for the TorsaNix base random generator (TorsaNix.Utils.RandomGenerator) that
 * SystemRandomGenerator and UnityRandomGenerator derive from: it keeps the seed and tells the
 * subclass when Seed is assigned.
 */
namespace TorsaNix.Utils
{
    public abstract class RandomGenerator
    {
        protected uint _seed;

        public uint Seed
        {
            get { return _seed; }
            set
            {
                _seed = value;
                SeedUpdated();
            }
        }

        public abstract uint Rand();

        protected virtual void SeedUpdated()
        {
        }
    }
}
