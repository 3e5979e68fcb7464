using System.Windows;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// Asks the question in QuestionLabel; the answer is AnswerTB's text when the dialog returns true.
    /// </summary>
    public partial class QuestionWindow : Window
    {
        public QuestionWindow()
        {
            InitializeComponent();
            AnswerTB.Focus();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
