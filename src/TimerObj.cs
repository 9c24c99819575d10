/*
 * Holds the hours, minutes and seconds the page binds to. Each setter stores the value but turns
 * any negative number into 0, then raises PropertyChanged even if nothing changed. No upper limit
 * is kept, so the minute and second counts can exceed 59.
 */
using System.ComponentModel;

namespace EasyTimer
{
    public class TimerObj : INotifyPropertyChanged
    {
        private int timer;
        public int Timer
        {
            get { return timer; }
            set
            {
                if (value >= 0)
                {
                    timer = value;
                }
                else
                {
                    timer = 0;
                }
                // The string must match the property name, or bound controls will not refresh.
                this.OnPropertyChanged("Timer");
            }
        }

        private int minuter;
        public int Minuter
        {
            get { return minuter; }
            set
            {
                if (value >= 0)
                {
                    minuter = value;
                }
                else
                {
                    minuter = 0;
                }
                this.OnPropertyChanged("Minuter");
            }
        }

        private int sekunder;
        public int Sekunder
        {
            get { return sekunder; }
            set
            {
                if (value >= 0)
                {
                    sekunder = value;
                }
                else
                {
                    sekunder = 0;
                }
                this.OnPropertyChanged("Sekunder");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged is null until something subscribes, so without this check setting a
            // value before binding would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
