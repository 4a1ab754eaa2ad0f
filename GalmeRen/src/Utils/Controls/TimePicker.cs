/*
 * Holds one TimeSpan, SelectedTime, as the stored value, with hour and minute views kept in step
 * with it. SelectedHour and SelectedMinute read from SelectedTime and write back a new TimeSpan
 * with seconds set to zero. Each change to SelectedTime pushes its parts into the hour and minute
 * properties through SetCurrentValue, which keeps their bindings. The constructor fills Hours with
 * 0–23 and Minutes with 0–59 as the lists to choose from.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace GalmeRen.Utils.Controls
{
    public partial class TimePicker : UserControl
    {
        /// <summary>
        /// DateTime.Now is read once, when the static field initializes, so every picker that is
        /// never set starts at that same time of day.
        /// </summary>
        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(
            nameof(SelectedTime),
            typeof(TimeSpan),
            typeof(TimePicker),
            new FrameworkPropertyMetadata(DateTime.Now.TimeOfDay, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(_ChangeSelectedTime)));
        
        public static readonly DependencyProperty SelectedHourProperty = DependencyProperty.Register(
            nameof(SelectedHour),
            typeof(int),
            typeof(TimePicker),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(_ChangeSelectedHour)));

        public static readonly DependencyProperty SelectedMinuteProperty = DependencyProperty.Register(
            nameof(SelectedMinute),
            typeof(int),
            typeof(TimePicker),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(_ChangeSelectedMinute)));

        public ObservableCollection<int> Hours { get; set; } = new ObservableCollection<int>();
        public ObservableCollection<int> Minutes { get; set; } = new ObservableCollection<int>();
        
        public TimePicker()
        {
            InitializeComponent();
            // Copies the default time's parts into the hour and minute properties. SetCurrentValue
            // leaves any bindings on them in place.
            SetCurrentValue(SelectedHourProperty, SelectedTime.Hours);
            SetCurrentValue(SelectedMinuteProperty, SelectedTime.Minutes);

            for (var i = 0; i < 24; i++)
            {
                Hours.Add(i);
            }
            for (var i = 0; i < 60; i++)
            {
                Minutes.Add(i);
            }
        }

        /// <summary>
        /// The comparison ends the round trip: a SelectedTime change sets the hour through
        /// SetCurrentValue, and this callback then finds the values equal and writes nothing back.
        /// </summary>
        private static void _ChangeSelectedHour(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (TimePicker)d;
            if (picker.SelectedTime.Hours != (int)e.NewValue)
                picker.SelectedHour = (int)e.NewValue;
        }

        private static void _ChangeSelectedTime(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (TimePicker)d;
            var time = (TimeSpan)e.NewValue;
            // Example: a SelectedTime of 14:35 sets the hour to 14 and the minute to 35.
            picker.SetCurrentValue(SelectedHourProperty, time.Hours);
            picker.SetCurrentValue(SelectedMinuteProperty, time.Minutes);
        }
        
        private static void _ChangeSelectedMinute(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = (TimePicker)d;
            if (picker.SelectedTime.Minutes != (int)e.NewValue)
                picker.SelectedMinute = (int)e.NewValue;
        }
        
        public TimeSpan SelectedTime
        {
            get { return (TimeSpan)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }
        
        public int SelectedHour
        {
            // This getter reads SelectedTime rather than SelectedHourProperty.
            get { return SelectedTime.Hours; }
            set
            {
                // The seconds are dropped: at 09:15:42, setting the hour to 10 gives 10:15:00.
                SelectedTime = new TimeSpan(value, SelectedTime.Minutes, 0);
            }
        }

        public int SelectedMinute
        {
            get { return SelectedTime.Minutes; }
            set
            {
                // As with SelectedHour, seconds become zero, so 09:15:42 with minute 20 gives
                // 09:20:00.
                SelectedTime = new TimeSpan(SelectedTime.Hours, value, 0);
            }
        }
    }

}
