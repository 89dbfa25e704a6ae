/*
 * Exposes a settable PlayerEconomicCH dependency for the types that receive it.
 */
using Assets.Scripts.Game.Data.GameConfigurations.Players;

namespace Assets.Scripts.Utils
{
    public interface ICHDependency
    {
        PlayerEconomicCH PlayersCH { get; set; }
    }
}
