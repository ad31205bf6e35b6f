/*
 * Names five speech installation states, each pinned to an explicit integer code from 0 to 4.
 */
using Microsoft.Speech.Synthesis;
using System.Windows;

namespace Valsano.Utils.Speech
{
    public enum MSSpeechInstalledState{
        isNotInstalled = 0,
        isInstalled_Another = 1,
        isNotValidVoice = 2,
        isAnotherError = 3,
        isInstalled_v11 = 4
    }
}
