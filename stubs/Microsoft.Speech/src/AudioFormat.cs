// Stand-in for Microsoft.Speech.AudioFormat of the Microsoft Speech Platform 11 (Microsoft.Speech.dll,
// not served). The project only imports this namespace; the stand-in makes no sound.
namespace Microsoft.Speech.AudioFormat
{
    /// <summary>Number of audio channels.</summary>
    public enum AudioChannel
    {
        Mono = 1,
        Stereo = 2
    }
}
