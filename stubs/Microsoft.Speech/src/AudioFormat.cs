// Stand-in for the namespace Microsoft.Speech.AudioFormat of the Microsoft Speech Platform 11
// (Microsoft.Speech.dll, not served). KSSpeech only imports it (a using needs a type in the
// namespace); none of its types is used, so one type with no members.
namespace Microsoft.Speech.AudioFormat
{
    public enum AudioChannel
    {
    }
}
