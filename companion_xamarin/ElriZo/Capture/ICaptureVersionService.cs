/*
 * Read-only contract for a version stamp. It has four int counters, dwMajor through dwBuild, and
 * short fields giving the packaging date and time to the minute.
 */
using System;

namespace ElriZo.Capture
{
    /// <summary>
    /// Only getters are declared, so values cannot be changed through this interface. It defines no
    /// comparison or formatting, so ordering two versions is left to callers.
    /// </summary>
    public interface ICaptureVersionService
    {
        /* Version of software, will be incremented by the way of the change
        ** Any modification during the development will increment dwMajor
        ** Version 0.0.0.ex
        ** After each build, dwBuild will be incremented */
        int dwMajor { get; }

        /* When this version of the software is released and the change is done on this software
        ** dwMiddle will be incremented
        ** Version 1.0.0.ex*/
        int dwMiddle { get; }

        // /* When the change is not major and the change is done on this software
        //** dwMinor will be incremented
        //** Version 1.1.0.ex*/
        int dwMinor { get; }

        // /* Number of build, dependent of the dwMajor, always Rebuilt when dwMajor incremented
        //** Always incremented even if dwMiddle or dwMinor has been incremented */
        int dwBuild { get; }

        // /* Date when the software was packaged */
        // /* The month, as a number (12 = December) */
        short wMonth { get; }

        // /* The day of the month, as a number (1 .. 31) */
        short wDay { get; }

        // /* The year, as a number (2013 = 2013!) */
        short wYear { get; }

        // /* This is to identify the time the software was packaged */
        // /* The hour, as a number (0 .. 23) */
        short wHour { get; }

        // /* The minute, as a number (0 .. 59) */
        short wMinute { get; }
    }
}
