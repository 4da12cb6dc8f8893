/*
 * Static front that forwards every seed and value request to one IRandomManager, which Init sets.
 */
namespace RentaBex.Common.Plugin.Manager.Random
{

  public class RandomManager
  {

    public static void Init(IRandomManager internalRandomManager)
    {

      InternalRandomManager = internalRandomManager;
    }


    /// <summary>
    /// Stays null until Init runs; each forwarding method dereferences it, so calling one earlier
    /// throws NullReferenceException.
    /// </summary>
    public static IRandomManager InternalRandomManager = null;


    public static int GetSeed()
    {

      return InternalRandomManager.GetSeed();
    }

    public static void SetSeed(int seed)
    {

      InternalRandomManager.SetSeed(seed);
    }

    public static float GetValue()
    {

      return InternalRandomManager.GetValue();
    }

    public static int GetValue(int min, int max)
    {

      return InternalRandomManager.GetValue(min, max);
    }
  }
}
