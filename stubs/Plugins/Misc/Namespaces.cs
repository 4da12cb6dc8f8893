/*
 * Namespaces of outside libraries that src imports with `using` but takes nothing from: Photon
 * (ExitGames.Client.Photon), RapidJSON, EazyTools' SoundManager, CardTitles and TwilightEnums.
 */
namespace ExitGames.Client.Photon
{
}

namespace RapidJSON
{
}

namespace EazyTools.SoundManager
{
}

namespace CardTitles
{
}

namespace TwilightEnums
{
}
