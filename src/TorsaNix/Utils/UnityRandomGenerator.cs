/*
 * Draws numbers from Unity's global Random while keeping its own seed: each Rand call loads Seed
 * into Unity, draws once and stores Unity's advanced state back.
 */
using UnityEngine;

namespace TorsaNix.Utils
{
    /// <summary>
    /// A random generator using Unity's Random system 
    /// </summary>
	public class UnityRandomGenerator : RandomGenerator 
	{
        #region Instance methods

        /// <summary>
        /// Initializes a new instance of the <see cref="TorsaNix.Utils.UnityRandomGenerator"/> class.
        /// Uses Unity's Random current seed 
        /// </summary>
		public UnityRandomGenerator ()
		{
			// Starts from whatever seed Unity's global Random currently holds.
			Seed = ((uint)UnityEngine.Random.seed);
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TorsaNix.Utils.UnityRandomGenerator"/> class.
        /// </summary>
        /// <param name="seed">Seed.</param>
		public UnityRandomGenerator (uint seed)
		{
			Seed = seed;
		}

        #endregion

        #region IRandomGenerator implementation
		public override uint Rand ()
		{
			UnityEngine.Random.seed = (int)Seed;
			// Range excludes int.MaxValue; the cast maps negative draws to the upper uint half,
			// e.g. -1 becomes 4294967295.
			uint num = (uint)UnityEngine.Random.Range(int.MinValue, int.MaxValue);
			Seed = (uint)UnityEngine.Random.seed;
			return num;
        }

        #endregion
    }
}
