/*
 * Raises application-wide mouse-wheel, key-down and key-up events from raw window messages,
 * whether or not any control has focus. A private message filter is registered once by the static
 * constructor. It sees each message before the message is dispatched and sends the three message
 * kinds to the Handle methods. Those methods build event args and invoke whichever subscribers are
 * stored in the three static delegate fields. The Handled flag the subscribers leave on the args
 * is returned to the filter, which decides whether the message is swallowed.
 */
using System.Drawing;
using System.Windows.Forms;

using Valsano.Utils;
using Valsano.Win32;

namespace Valsano.Controls
{
	/// <summary>
	/// Custom event handling for handling application-wide messages like mouse wheel and key events without the app needing focus.
	/// </summary>
	public static class ApplicationMessageHandler
	{
		/// <summary>
		/// Returning true from PreFilterMessage stops the message from reaching its target control,
		/// so a subscriber that sets Handled consumes the message for the whole application.
		/// </summary>
		class MessageFilter : IMessageFilter
		{
			public bool PreFilterMessage(ref Message m)
			{
				switch (m.Msg)
				{
					case Win32.WindowMessages.WM_MOUSEWHEEL:
						return HandleMouseWheel(m);
					case Win32.WindowMessages.WM_KEYDOWN:
						return HandleKeyDown(m);
					case Win32.WindowMessages.WM_KEYUP:
						return HandleKeyUp(m);
				}

				// Any other message passes through unchanged.
				return false;
			}
		}

		/// <summary>
		/// This runs once, before the first use of any static member, such as the first
		/// subscription to one of the events.
		/// </summary>
		static ApplicationMessageHandler()
		{
			// Add the application-wide message filter.
			Application.AddMessageFilter(new MessageFilter());
		}

		static private AppMouseEventHandler AppMouseWheel_;
		public static event AppMouseEventHandler AppMouseWheel
		{
			// This is a lock-free add: CompareExchange stores the combined delegate only if the
			// field still holds oldHandler and returns what it found. If another thread changed
			// the field in between, the loop retries with that newer value.
			add
			{
				AppMouseEventHandler handler = AppMouseWheel_;
				AppMouseEventHandler oldHandler;
				do
				{
					oldHandler = handler;
					AppMouseEventHandler newHandler = (AppMouseEventHandler)System.Delegate.Combine(oldHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref AppMouseWheel_, newHandler, oldHandler);
				}
				while (handler != oldHandler);
			}
			// This mirrors add, using Delegate.Remove with the same retry loop.
			remove
			{
				AppMouseEventHandler handler = AppMouseWheel_;
				AppMouseEventHandler oldHandler;
				do
				{
					oldHandler = handler;
					AppMouseEventHandler newHandler = (AppMouseEventHandler)System.Delegate.Remove(oldHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref AppMouseWheel_, newHandler, oldHandler);
				}
				while (handler != oldHandler);
			}
		}

		static private AppKeyEventHandler AppKeyDown_;
		/// <summary>
		/// This uses the same compare-and-retry subscription pattern as AppMouseWheel.
		/// </summary>
		public static event AppKeyEventHandler AppKeyDown
		{
			add
			{
				AppKeyEventHandler handler = AppKeyDown_;
				AppKeyEventHandler oldHandler;
				do
				{
					oldHandler = handler;
					AppKeyEventHandler newHandler = (AppKeyEventHandler)System.Delegate.Combine(oldHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref AppKeyDown_, newHandler, oldHandler);
				}
				while (handler != oldHandler);
			}
			remove
			{
				AppKeyEventHandler handler = AppKeyDown_;
				AppKeyEventHandler oldHandler;
				do
				{
					oldHandler = handler;
					AppKeyEventHandler newHandler = (AppKeyEventHandler)System.Delegate.Remove(oldHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref AppKeyDown_, newHandler, oldHandler);
				}
				while (handler != oldHandler);
			}
		}

		static private AppKeyEventHandler AppKeyUp_;
		/// <summary>
		/// This uses the same compare-and-retry subscription pattern as AppMouseWheel.
		/// </summary>
		public static event AppKeyEventHandler AppKeyUp
		{
			add
			{
				AppKeyEventHandler handler = AppKeyUp_;
				AppKeyEventHandler oldHandler;
				do
				{
					oldHandler = handler;
					AppKeyEventHandler newHandler = (AppKeyEventHandler)System.Delegate.Combine(oldHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref AppKeyUp_, newHandler, oldHandler);
				}
				while (handler != oldHandler);
			}
			remove
			{
				AppKeyEventHandler handler = AppKeyUp_;
				AppKeyEventHandler oldHandler;
				do
				{
					oldHandler = handler;
					AppKeyEventHandler newHandler = (AppKeyEventHandler)System.Delegate.Remove(oldHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref AppKeyUp_, newHandler, oldHandler);
				}
				while (handler != oldHandler);
			}
		}

		internal static bool HandleMouseWheel(Message m)
		{
			// Unlike the mouse wheel messages normally sent to controls, these wheel messages can be sent regardless of whether any relevant controls have focus.
			// Mouse location interpreted in screen coordinates because that's what we get as WM_MOUSEWHEEL messages.
			Point location = new Point(MathEx.LOWORD(m.LParam), MathEx.HIWORD(m.LParam));

			// The wheel delta comes from the high word of WParam. Handled starts false, so the
			// message passes on unless a subscriber sets it.
			HandledMouseEventArgs e = new HandledMouseEventArgs(MouseButtons.None, 0, location.X, location.Y, MathEx.HIWORD(m.WParam));
			
			if (AppMouseWheel_ != null)
				AppMouseWheel_(e);

			return e.Handled;
		}
		internal static bool HandleKeyDown(Message m)
		{
			// With no subscribers, the message passes through and no args are built.
			if (AppKeyDown_ == null)
				return false;

			// WParam is narrowed through long to int so it fits the enum on 64-bit builds. It is
			// then OR-ed with the modifier bits so that KeyData carries both the key and its
			// modifiers.
			KeyEventArgs e = new KeyEventArgs((Keys)((int)(long)m.WParam | (int)User32DLL.ModifierKeys));
			AppKeyDown_(e);
			return e.Handled;
		}
		internal static bool HandleKeyUp(Message m)
		{
			if (AppKeyUp_ == null)
				return false;

			KeyEventArgs e = new KeyEventArgs((Keys)((int)(long)m.WParam | (int)User32DLL.ModifierKeys));
			AppKeyUp_(e);
			return e.Handled;
		}
	}
}
