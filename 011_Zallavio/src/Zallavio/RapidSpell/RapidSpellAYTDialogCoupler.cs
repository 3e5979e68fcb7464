namespace Zallavio.RapidSpell
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The RapidSpellAYTDialogCoupler component makes it easier to use the RapidSpellAsYouType and RapidSpellDialog Components together
	/// by implementing the boiler plate code to ensure the components communicate correctly with one another.  It will reduce the number of lines of
	/// code needed to get an app with Live Highlight spell check and an iSpell dialog.
	/// </summary>
	[DesignerAttribute(typeof(System.ComponentModel.Design.ComponentDesigner))]
	[ToolboxBitmap(typeof(Bitmap))]
	[ToolboxItem(true)]
	[DesignTimeVisible(true)]
	public class RapidSpellAYTDialogCoupler :  Component
	{
		private RapidSpellDialog rapidSpellDialog=null;
		/// <summary>
		/// The RapidSpellDialog Control.
		/// </summary>
		[Category("Behavior"), Description("The RapidSpellDialog Control.")]
		public RapidSpellDialog RapidSpellDialog
		{
			get{return rapidSpellDialog;}
			// configure runs on every assignment, so the listeners are wired by whichever of the
			// two properties is set last.
			set{rapidSpellDialog=value; configure();}
		}

		
		private RapidSpellAsYouType rapidSpellAsYouType = null;
		/// <summary>
		/// The RapidSpellAsYouType Control.
		/// </summary>
		[Category("Behavior"),Description("The RapidSpellAsYouType Control.")]
		public RapidSpellAsYouType RapidSpellAsYouType
		{
			get{return rapidSpellAsYouType;}
			set{rapidSpellAsYouType=value; configure();}
		}

		private void configure()
		{
			// Nothing is wired until both are set, because every handler below uses both
			// components.
			if(RapidSpellDialog!=null && RapidSpellAsYouType!=null)
			{
				//if rsd starts repaint the rsa underlines
				RapidSpellDialog.SpellCheckStartedTextBox += new RapidSpellDialog.TextBoxSpellCheckEventHandler(this.RSDStarted);
				//if rsd finishes repaint the rsa underlines
				RapidSpellDialog.SpellCheckFinishedTextBox += new RapidSpellDialog.TextBoxSpellCheckEventHandler(this.RSDFinished);
				RapidSpellDialog.WordIgnored += new RapidSpellDialog.WordIgnoredEventHandler(this.RSDWordIgnored);
				RapidSpellDialog.WordChanged += new RapidSpellDialog.WordChangedEventHandler(this.RSDWordChanged);
				RapidSpellDialog.WordAdded += new RapidSpellDialog.WordAddedEventHandler(this.RSDWordAdded);
				// The reverse direction: ignore-all or add in the live checker is pushed into the
				// dialog's engine so the dialog stops flagging the word too.
				RapidSpellAsYouType.WordIgnored += new RapidSpellAsYouType.WordIgnoredEventHandler(this.RSAWordIgnored);
				RapidSpellAsYouType.WordAdded += new RapidSpellAsYouType.WordAddedEventHandler(this.RSAWordAdded);
			}
		}
		
		
		#region rsd listeners

		/// <summary>
		/// ignores the word in the rsa checker and gets the rsa to recheck the text
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void RSDWordAdded(object sender, Zallavio.RapidSpell.Event.WordAddedEventArgs e)
		{
			// The live checker learns the added word through IgnoreAll; ForceCheckAll then
			// rechecks so its underlines go away.
			RapidSpellAsYouType.RapidSpellChecker.IgnoreAll(e.BadWord.Word);
			RapidSpellAsYouType.ForceCheckAll();
		}

		public void RSDWordIgnored(object sender, Zallavio.RapidSpell.Event.WordIgnoredEventArgs e)
		{
			// Only ignore-all is shared; a single ignore affects one occurrence, so the live
			// checker just repaints.
			if(e.All)
			{
				RapidSpellAsYouType.RapidSpellChecker.IgnoreAll(e.BadWord.Word);
				RapidSpellAsYouType.ForceCheckAll();
			}
			delayPaint();
		}
		/// <summary>
		/// update the RSA (since there Was a change to the text)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void RSDWordChanged(object sender, Zallavio.RapidSpell.Event.WordChangedEventArgs e)
		{
			delayPaint();
		}
		/// <summary>
		/// repaint the RSA underlines when text box checking starts
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void RSDStarted(object sender, Zallavio.RapidSpell.Event.TextBoxSpellCheckEventArgs e)
		{
			delayPaint();
		}
		/// <summary>
		/// repaint the RSA underlines when text box checking finishes
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void RSDFinished(object sender, Zallavio.RapidSpell.Event.TextBoxSpellCheckEventArgs e)
		{
			delayPaint();
		}

		#endregion

		#region rsa listeners
		/// <summary>
		/// ignores the word in the rsd checker engine
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void RSAWordAdded(object sender, Zallavio.RapidSpell.Event.WordAddedEventArgs e)
		{
			RapidSpellDialog.CheckerEngine.IgnoreAll(e.BadWord.Word);
		}


		public void RSAWordIgnored(object sender, Zallavio.RapidSpell.Event.WordIgnoredEventArgs e)
		{
			if(e.All)RapidSpellDialog.CheckerEngine.IgnoreAll(e.BadWord.Word);
		}
		#endregion


		#region delayed_repainting

		delegate void dpDelegate();
		private void delayPaintThread()
		{
			// Runs on a worker thread: after a 200 ms pause the repaint is marshalled to the
			// dialog's UI thread through ProxyInvoke, which skips it when the dialog form is not
			// created.
			System.Threading.Thread.Sleep(200);			
			RapidSpellDialog.ProxyInvoke(new dpDelegate(RepaintUnderlines));
		}

		private void RepaintUnderlines()
		{
			RapidSpellAsYouType.RepaintUnderlines();
		}


		private void delayPaint()
		{
			System.Threading.Thread t = null;
			if(t==null || !t.IsAlive)
			{
				t=new System.Threading.Thread(new System.Threading.ThreadStart(delayPaintThread));
				// Background so a pending repaint never keeps the process alive at exit.
				t.IsBackground=true;
				t.Start();
			}
		}
		#endregion
		
	}
}
