/*
 * Wraps System.Random as a RandomGenerator; SeedUpdated rebuilds it from the stored seed, and each
 * Rand call records its output as that seed.
 */
using System;

namespace TorsaNix.Utils
{
    /// <summary>
    /// A random generator based on <see cref="System.Random"/>
    /// </summary>
	public class SystemRandomGenerator : RandomGenerator 
	{
		private System.Random _random;

        /// <summary>
        /// Initializes a new instance of the <see cref="TorsaNix.Utils.SystemRandomGenerator"/> class.
        /// The underlying <see cref="System.Random"/> uses its time-dependent default seed
        /// </summary>
		public SystemRandomGenerator ()
		{
			_random = new System.Random ();
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TorsaNix.Utils.SystemRandomGenerator"/> class.
        /// </summary>
        /// <param name="seed">Initial seed used to seed the pseudorandom number generator</param>
		public SystemRandomGenerator (uint seed)
		{
			// _random is built only in the default constructor or in SeedUpdated, so this relies
			// on the Seed assignment reaching SeedUpdated.
			Seed = seed;
		}

        #region IRandomGenerator implementation

        /// <summary>
        /// Returns an unsigned 32 bit random number
        /// </summary>
		public override uint Rand ()
		{
			// Writes the field, not Seed, so the generator is not rebuilt; Next is never negative,
			// so results stay below 2^31.
			_seed = (uint)_random.Next ();
			return _seed;
		}

        #endregion

        #region RandomGenerator implementation

		protected override void SeedUpdated ()
		{
			_random = new System.Random ((int)_seed);
		}

        #endregion
    }
}
