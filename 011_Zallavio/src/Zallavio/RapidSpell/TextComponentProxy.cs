using Zallavio.RapidSpell;
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace Zallavio.RapidSpell
{
	/// <summary>
	/// Allows placement of any textboxbase under spellcheck, and capturing the result
	/// of a spell check operation
	/// </summary>
	[Serializable()]
	internal class TextComponentProxy : ISpellCheckableTextComponent2, IDisposable
	{
        public event EventHandler GotFocus;

        public event EventHandler Disposed;

		/// <summary>
		/// All properties pass straight through to the wrapped TextBoxBase.
		/// </summary>
		internal TextBoxBase tbb;

		/// <summary>
		/// A proxy for textBox.
		/// </summary>
		public static TextComponentProxy Create(TextBoxBase textBox)
		{
			return new TextComponentProxy(textBox);
		}


		public TextComponentProxy(TextBoxBase textBox)
		{
			tbb=textBox;
			// GotFocus is re-raised with this proxy as sender, so handlers see the proxy rather
			// than the inner box.
			tbb.GotFocus+=new EventHandler(FocusPiper);
			tbb.Disposed+=new EventHandler(DisposedPiper);
		}//method

		public bool Enabled
		{
			get
			{
				return tbb.Enabled;
			}
		}//prop

		public bool ReadOnly
		{
			get
			{
				return tbb.ReadOnly;
			}
		}//prop

		public int CaretPosition
		{
			get
			{
				return tbb.SelectionStart;
			}

			set
			{
				tbb.Select(value, 0);
			}
		}//prop

		public int SelectionEnd
		{
			get
			{
				return tbb.SelectionStart + tbb.SelectionLength;
			}
		}//prop

		public void Select(int start, int end)
		{
			tbb.Select(start, end - start);
		}//method

		public void Dispose()
		{
			tbb.GotFocus-=new EventHandler(FocusPiper);
			tbb.Disposed-=new EventHandler(DisposedPiper);
		}//method

		public void DisposedPiper(object sndr, EventArgs args)
		{
            if (Disposed != null)
                Disposed(this, args);
		}//method

		public bool HideSelection
		{
			get
			{
				return tbb.HideSelection;

			}

			set
			{
				tbb.HideSelection=value;
			}
		}//prop

		public string Text
		{
			get
			{
				return tbb.Text;

			}

			set
			{
				tbb.Text=value;
			}
		}//prop

		public int SelectionStart
		{
			get
			{
				return tbb.SelectionStart;

			}

			set
			{
				tbb.SelectionStart=value;
			}
		}//prop

		public int SelectionLength
		{
			get
			{
				return tbb.SelectionLength;

			}

			set
			{
				tbb.SelectionLength=value;
			}
		}//prop

		public string SelectedText
		{
			get
			{
				return tbb.SelectedText;

			}

			set
			{
				tbb.SelectedText=value;
			}
		}//prop

		public Control Parent
		{
			get
			{
				return tbb.Parent;

			}
			set
			{
				tbb.Parent=value;
			}
		}//prop



		public void ScrollToCaret()
		{
			tbb.ScrollToCaret();
		}//method

		/// <summary>
		/// Used internally in cases where a class has to change focus (e.g. when 
		/// the user spell checks a form the Ignore, Change, Delete buttons are outside the
		/// tbb, causing a lost focus. This would stop underlines displaying. So the 
		/// textbox is always given focus when need be, without the user
		/// actually having clicked a textbox.
		/// </summary>
		public void FocusPiper(object sndr, EventArgs args)
		{
            if (GotFocus != null) 
                GotFocus(this,args );
		}//method
	}//class
}//namespace
