/*
 * Stands in for the RentaBex transition kind (RentaBex.Common.Plugin.Utils.TransitionType) that
 * Transition stores. src names none of its values.
 */
namespace RentaBex.Common.Plugin.Utils
{
    public enum TransitionType
    {
    }
}
