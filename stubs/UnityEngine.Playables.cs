// Stand-in for Unity's Timeline player: a director is only its time and duration.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public double time { get; set; }
        /// <summary>Settable by the player (the length of the timeline asset).</summary>
        public double duration { get; set; }
    }
}
