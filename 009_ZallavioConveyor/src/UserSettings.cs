using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace Zallavio.Conveyor
{
    /// <summary>
    /// The user's licence and behaviour choices; every change raises PropertyChanged unless
    /// ignorePropertyUpdate is set.
    /// </summary>
    [DataContract]
    public class UserSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// Each new instance gets a fresh id; Load replaces it with the stored one.
        /// </summary>
        [DataMember] private string anonymousId = Guid.NewGuid().ToString();
        [DataMember] private bool isPro;
        [DataMember] private string licenseKey;
        [DataMember] private string localKey;
        [DataMember] private bool runConveyorWithoutDebugging;
        [DataMember] private bool startAutomatically;
        [DataMember] private bool useUniquePortNumbers;

        /// <summary>While true, changes raise no PropertyChanged (so they are neither saved nor acted on).</summary>
        public bool ignorePropertyUpdate;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters pass only field and
        /// value.
        /// </summary>
        protected void SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            // Assigning the current value raises nothing; reference types compare with their own
            // Equals.
            if (!Equals(field, value))
            {
                field = value;
                // The field still changes while ignored; only the notification is skipped.
                if (!ignorePropertyUpdate)
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }

        public string AnonymousId { get => anonymousId; set => SetValue(ref anonymousId, value); }

        public bool IsPro { get => isPro; set => SetValue(ref isPro, value); }

        public string LicenseKey { get => licenseKey; set => SetValue(ref licenseKey, value); }

        /// <summary>Binds the licence to this machine.</summary>
        public string LocalKey { get => localKey; set => SetValue(ref localKey, value); }

        public bool RunConveyorWithoutDebugging { get => runConveyorWithoutDebugging; set => SetValue(ref runConveyorWithoutDebugging, value); }

        public bool StartAutomatically { get => startAutomatically; set => SetValue(ref startAutomatically, value); }

        public bool UseUniquePortNumbers { get => useUniquePortNumbers; set => SetValue(ref useUniquePortNumbers, value); }
    }
}
