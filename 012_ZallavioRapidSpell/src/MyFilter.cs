/*
 * Application message filter that turns raw right-button and key messages aimed at one TextControl
 * into MouseDown, MouseUp, KeyDown and KeyUp events raised with that control as sender.
 * PreFilterMessage always returns false, so every message still reaches its normal target and the
 * filter only observes. Dispose sets a flag and nulls the control reference, so the filter must be
 * removed from message filtering before or with Dispose, since PreFilterMessage reads txc's handle
 * for each matching message.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Zallavio.RapidSpell.FrameWorkSpecific.MyWinForms;
using TXTextControl;

namespace Zallavio.RapidSpell
{
    /// <summary>MyFilter
    /// </summary>
    internal class MyFilter : IMessageFilter
    {
        const int WM_RBUTTONDOWN = 0x204;
        const int WM_RBUTTONUP = 0x205;
        const int WM_KEYUP = 0x101;
        const int WM_KEYDOWN = 0x100;
        TextControl txc;
        Control c;
        bool isDisposed = false;

        public bool IsDisposed
        {
            get { return isDisposed; }
        }
        public MyFilter(TextControl txc)
        {
            this.txc = txc;
        }

        public void Dispose()
        {
            isDisposed = true;
            txc = null;
           
        }

        private MouseEventHandler MouseDownHandler;
        /// <summary>
        /// Synchronized add and remove lock the instance, so concurrent subscriptions cannot lose a
        /// handler.
        /// </summary>
        public event MouseEventHandler MouseDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { MouseDownHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { MouseDownHandler -= value; } 
        }
        private KeyEventHandler KeyUpHandler;
        public event KeyEventHandler KeyUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { KeyUpHandler+= value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { KeyUpHandler -= value; }
        }

        private MouseEventHandler MouseUpHandler;
        public event MouseEventHandler MouseUp
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { MouseUpHandler+= value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { MouseUpHandler -= value; }
        }
        private KeyEventHandler KeyDownHandler;
        public event KeyEventHandler KeyDown
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { KeyDownHandler+= value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { KeyDownHandler -= value;}
        }

        static IntPtr WH_MOUSE = (IntPtr)7;
        static IntPtr WM_LBUTTONUP = new IntPtr(0x0202);
        public bool PreFilterMessage(ref Message aMessage)
        {
            // Only these four message kinds are considered; all others pass through untouched.
            if ((aMessage.Msg == WM_RBUTTONDOWN || aMessage.Msg == WM_KEYUP || aMessage.Msg == WM_KEYDOWN || aMessage.Msg == WM_RBUTTONUP))
                if (((Control)txc).Handle != aMessage.HWnd)//for some reason, TX raises these twice when you click on the menu
                {
                    // FromChildHandle finds the managed control that owns the window, so only
                    // messages from a window belonging to txc, other than its own handle, raise
                    // events.
                    c = Control.FromChildHandle(aMessage.HWnd);

                    if (c != null)
                        if (c == txc)
                        {
                            // Each message matches at most one branch, and a branch runs only when
                            // its handler has subscribers.
                            if (MouseDownHandler != null && aMessage.Msg == WM_RBUTTONDOWN)
                            {
                                // LParam carries x in the low word and y in the high word, e.g.
                                // 0x00280064 gives x=100, y=40; the short cast keeps a negative x.
                                MouseEventArgs e = new FilteredMouseEventArgs(MouseButtons.Right, 1, (short)((int)aMessage.LParam), (aMessage.LParam.ToInt32() >> 16), 0);
                                MouseDownHandler((TextControl)txc, e);
                            }
                            else if (MouseUpHandler != null && aMessage.Msg == WM_RBUTTONUP)
                            {
                                MouseEventArgs e = new MouseEventArgs(MouseButtons.Right, 1, (short)((int)aMessage.LParam), (aMessage.LParam.ToInt32() >> 16), 0);
                                MouseUpHandler((TextControl)txc, e);
                            }
                            else if (KeyUpHandler != null && aMessage.Msg == WM_KEYUP)
                            {
                                // WParam holds the virtual key code, combined with the modifier
                                // keys held now, e.g. A with Shift down gives Keys.A | Keys.Shift.
                                KeyEventArgs e = new KeyEventArgs((Keys)((int)aMessage.WParam | (int)(Control.ModifierKeys)));
                                KeyUpHandler((TextControl)txc, e);
                            }
                            else if (KeyDownHandler != null && aMessage.Msg == WM_KEYDOWN)
                            {
                                KeyEventArgs e = new KeyEventArgs((Keys)((int)aMessage.WParam | (int)(Control.ModifierKeys)));
                                KeyDownHandler((TextControl)txc, e);
                            }
                        }
                }

            // Returning false lets the message continue to its window after the handlers have run.
            return false;
        }
    }
}
