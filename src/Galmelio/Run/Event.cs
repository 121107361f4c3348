// Event: a map event as the map's data holds it (read by GameMap.SetupEvents).
namespace Galmelio.Run
{
    public class Event
    {
        // No event stands at this index of the map
        public bool IsEmpty;
    }
}
