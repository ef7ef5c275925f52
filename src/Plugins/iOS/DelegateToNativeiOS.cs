/*
 * Reads the iOS system language from statically linked native code as a managed string.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class DelegateToNativeiOS : MonoBehaviour
{
	// Get the System Lang
	[DllImport("__Internal")]
	private static extern System.IntPtr NativeGetSystemLang();

	/// <summary>
	/// Copies the native pointer's ANSI text into a new managed string.
	/// </summary>
	public static string GetSystemLang() { return Marshal.PtrToStringAnsi(NativeGetSystemLang()); }
}
