// GalmelioDictionary: the key/value store that GameSelfSwitches builds on.
using System.Collections.Generic;

namespace Galmelio.Play.Rpg.Game
{
    public class GalmelioDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
