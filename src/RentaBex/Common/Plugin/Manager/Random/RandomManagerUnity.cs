/*
 * IRandomManager built on UnityEngine.Random's global state, so seeding here also affects every
 * other caller of that generator.
 */
namespace RentaBex.Common.Plugin.Manager.Random
{

  public class RandomManagerUnity : IRandomManager
  {

    public int GetSeed()
    {

      return UnityEngine.Random.seed;
    }

    public void SetSeed(int seed)
    {

      UnityEngine.Random.seed = seed;
      UnityEngine.Random.seed = seed;
    }

    public float GetValue()
    {

      return UnityEngine.Random.value;
    }

    public int GetValue(int min, int max)
    {

      // The integer Range excludes max, e.g. (1, 7) yields 1 through 6.
      return UnityEngine.Random.Range(min, max);
    }
  }
}
