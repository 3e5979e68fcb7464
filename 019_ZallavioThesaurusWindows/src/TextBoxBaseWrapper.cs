/*
 * Adapts a WinForms TextBoxBase to IThesaurusableTextComponent. Text and selection properties pass
 * straight through to the box. Its Enter, KeyDown and MouseDown events are re-raised with the
 * wrapper as sender, so handlers can treat any wrapped box alike. Character lookup by point goes
 * to Win32API.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zallavio.Thesaurus.Windows
{
	internal class TextBoxBaseWrapper : IThesaurusableTextComponent
	{
		public TextBoxBase tb;
		/// <summary>
		/// Hooks the box's events at construction; handlers added later to the wrapper's events
		/// receive them through the private methods below.
		/// </summary>
		public TextBoxBaseWrapper(TextBoxBase tb)
		{
			this.tb = tb;
			this.tb.Enter += new System.EventHandler(tb_GotFocus);
			tb.KeyDown += new KeyEventHandler(OnKeyDown);
			tb.MouseDown += new MouseEventHandler(OnMouseDown);
		}
		
		public Control Control
		{
			get
			{
				return (Control)tb;
			}
		}

		/// <summary>
		/// Detaches the same three handlers the constructor attached; delegate removal matches by
		/// target and method, so fresh delegate instances still remove them.
		/// </summary>
		~TextBoxBaseWrapper()
		{
			this.tb.Enter -= new System.EventHandler(this.tb_GotFocus);
			tb.KeyDown -= new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			tb.MouseDown -= new MouseEventHandler(this.OnMouseDown);
		}

		public string Text
		{
			get
			{
				return tb.Text;
			}
			set
			{
				tb.Text = value;
			}
		}
	
		public int SelectionStart
		{
			get
			{
				return tb.SelectionStart;
			}
			set
			{
				tb.SelectionStart = value;
			}
		}
	
		public int SelectionLength
		{
			get
			{
				return tb.SelectionLength;
			}
			set
			{
				tb.SelectionLength = value;
			}
		}
	
		public string SelectedText
		{
			get
			{
				return tb.SelectedText;
			}
			set
			{
				tb.SelectedText = value;
			}
		}
	
		/// <summary>
		/// Backing stores for the public events; their add and remove accessors only touch these,
		/// never the box itself.
		/// </summary>
		private event EventHandler Enhandler;
		private event KeyEventHandler KePrehandler;
		private event MouseEventHandler Mohandler;

		public event EventHandler Enter
		{
			add
			{
				Enhandler += value; 
                     
			}
			remove
			{
				Enhandler -= value;
                     
			}
		}

		public event KeyEventHandler KeyDown
		{
			add
			{
				KePrehandler += value; 
                     
			}
			remove
			{
				KePrehandler -= value;
			
			}
		}

		public event MouseEventHandler MouseDown
		{
			add
			{
				Mohandler += value; 
                     
			}
			remove
			{
				Mohandler -= value;
                     
			}
		}

		/// <summary>
		/// Re-raises the box's event with this wrapper as sender; with no subscribers the event is
		/// dropped.
		/// </summary>
		private void tb_GotFocus(object sender, System.EventArgs e)
		{
			if (Enhandler!=null)
				Enhandler(this, e);

		}
		private void OnKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (KePrehandler!=null)
				KePrehandler(this, e);

		}
		private void OnMouseDown(object sender, MouseEventArgs e)
		{
			if (Mohandler!=null)
				Mohandler(this, e);

		}


		#region IThesaurusableTextComponent Members


		public int GetCharIndexFromPoint(Point p)
		{
			return Win32API.getCharIndexFromPos(p, Control);
		}

		#endregion
	}
    
}
