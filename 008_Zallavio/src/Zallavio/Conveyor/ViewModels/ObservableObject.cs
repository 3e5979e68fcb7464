/*
 * Base for view models: derived classes call RaisePropertyChangedEvent with a property's name to
 * notify bound listeners.
 */
using System.ComponentModel;

namespace Zallavio.Conveyor.ViewModels
{
  public class ObservableObject : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void RaisePropertyChangedEvent(string propertyName)
    { 
      // Copying the delegate first avoids a null call if the last handler unsubscribes after the
      // check.
      PropertyChangedEventHandler handler = this.PropertyChanged;
      if (handler != null)
        handler(this, new PropertyChangedEventArgs(propertyName));
    }  
  }
}
