/*
 * Stands in for the RentaBex random source interface (RentaBex.Common.Plugin.Manager.Random), which
 * RandomManager forwards to and RandomManagerUnity implements.
 */
namespace RentaBex.Common.Plugin.Manager.Random
{
    public interface IRandomManager
    {
        int GetSeed();

        void SetSeed(int seed);

        float GetValue();

        int GetValue(int min, int max);
    }
}
