/*
 * Plays a system sound through the Win32 MessageBeep function in user32; the parameterless Beep
 * requests the default MB_OK sound and returns its success flag.
 */
using System;
using System.Runtime.InteropServices;

namespace CYVETO.Diagnostics
{
	/// <summary>
	/// Speaker plays a "tone"
	/// </summary>
	class Speaker
	{
		[Flags]
		public enum Tones: int  
		{
			MB_OK					= 0x00000000,
			MB_ICONHAND				= 0x00000010,
			MB_ICONQUESTION         = 0x00000020,
			MB_ICONEXCLAMATION      = 0x00000030,
			MB_ICONASTERISK         = 0x00000040 
		}

		[DllImport("user32.dll", EntryPoint = "MessageBeep")]
		public static extern bool Beep(Tones tone) ;

		public static bool Beep()
		{
			return Beep(Tones.MB_OK);
		}
	}
}
