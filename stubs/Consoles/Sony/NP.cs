// Stand-in for the Sony NP toolkit, namespace Sony.NP (outside code: Sony PS4 SDK).
namespace Sony.NP
{
    /// <summary>The result of starting the NP toolkit; not started unless a test says so.</summary>
    public struct InitResult
    {
        public bool Initialized { get; set; }
    }
}
