/*
 * Constants for native window messages and a button click message.
 */
using System;

namespace SqlSharp.Util
{
	public class MessageCodes
	{
		// windows messages
		public const Int32 WM_LBUTTONDOWN = 0x0201;
		public const Int32 WM_LBUTTONUP = 0x0202;
		public const Int32 WM_SETTEXT = 0x00C;

		public const uint BM_CLICK = 0xF5;
	}
}
