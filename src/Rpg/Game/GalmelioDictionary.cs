// GalmelioDictionary: the serializable key/value store that GameSelfSwitches builds on.
using System;
using System.Collections.Generic;

namespace Galmelio.Play.Rpg.Game
{
    [Serializable]
    public class GalmelioDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
