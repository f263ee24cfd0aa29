/*
 * Shows a progress popup made of a FormMeter window over a FormShadow, opened when Percent changes
 * and closed by MeterOff, by setting Mute or from the finalizer. Status and Percent live in fields
 * and are copied to the meter only while the_state is true, so values set earlier are passed in
 * when MeterOn opens it. The_state is the shared flag: MeterOn sets it and creates both forms, and
 * MeterOff fades them, stops and disposes both, nulls them and clears the flag.
 */
using System;
using System.Windows.Forms;

namespace Library
{
    public class PopupMeter
    {
        private Form ParentForm;
        private float GrowRate;
        private string the_status;
        private int the_percent;
        private int the_delta;
        private bool the_mute;
        private bool the_state;
        private FormShadow TheShadow;
        private FormMeter TheMeter;
        //[@@@ INITIALIZATION AND DELETION @@@]
        //=======================================================
        //default constructor
        public PopupMeter(Form parent_form)
        {
            ParentForm = parent_form;
            GrowRate = 1.0F;
            the_status = String.Empty;
            the_percent = 0;
            // The_delta is not set here and keeps its default of 0, the same value the other
            // constructor gives it.
            the_mute = false;
            the_state = false;
            TheShadow = null;
            TheMeter = null;
        }
        //specific constructor
        public PopupMeter(Form parent_form, float grow_rate)
        {
            ParentForm = parent_form;
            GrowRate = grow_rate;
            the_status = String.Empty;
            the_percent = 0;
            the_delta = 0;
            the_mute = false;
            the_state = false;
            TheShadow = null;
            TheMeter = null;
        }
        //destructor
        ~PopupMeter()
        {
            // Runs on the finalizer thread: the forms are taken down on their own thread.
            if ((the_state == true) && (TheMeter.IsHandleCreated == true))
            {
                TheMeter.BeginInvoke(new MethodInvoker(MeterOff));
            }
        }
        //[@@@ PROPERTIES @@@]
        //=======================================================	
        //property status
        public string Status
        {
            get
            {
                return the_status;
            }
            set
            {
                the_status = value;
                if (the_state == true)
                {
                    TheMeter.Status = Status;
                }
            }
        }
        public int Percent
        {
            get
            {
                return the_percent;
            }
            set
            {
                //meter on behavior
                bool do_meter = false;
                // With a positive delta, the meter opens only for a change that is nonzero and
                // smaller than delta. For example, with delta 10, going from 40 to 45 gives dif 5
                // and opens the meter, while 40 to 60 (dif 20) or 40 to 40 (dif 0) does not. With
                // delta 0, every set tries to open it.
                if (the_delta > 0)
                {
                    int dif = Math.Abs(the_percent - value);
                    if ((dif > 0) && (dif < the_delta))
                    {
                        do_meter = true;
                    }
                }
                else
                {
                    do_meter = true;
                }
                if (do_meter == true)
                {
                    MeterOn();
                }
                //change percent
                the_percent = value;
                // MeterOn above copied the old percent, so the new value is stored first and then
                // pushed to the meter here.
                if (the_state == true)
                {
                    TheMeter.Percent = Percent;
                }
            }
        }
        //property delta
        public int Delta
        {
            get
            {
                return the_delta;
            }
            set
            {
                // A negative delta is stored as its magnitude, so -5 becomes 5.
                the_delta = Math.Abs(value);
            }
        }
        //property mute
        public bool Mute
        {
            get
            {
                return the_mute;
            }
            set
            {
                the_mute = value;
                if (the_mute == true)
                {
                    // Unmuting does not reopen the meter; the next Percent set that qualifies
                    // does.
                    MeterOff();
                }
            }
        }
        public bool State
        {
            get
            {
                return the_state;
            }
        }
        //property form (read-only)
        public Form Form
        {
            get
            {
                // This is null while the meter is closed.
                return TheMeter;
            }
        }
        public bool Escape
        {
            get
            {
                // This reads the meter form directly, so it needs an open meter; TheMeter is null
                // otherwise.
                return TheMeter.Escape;
            }
            set
            {
                TheMeter.Escape = value;
            }
        }
        //[@@@ PUBLIC METHODS @@@]
        //========================================================	
        //callback
        public bool CallbackProgress(int p)
        {
            Percent = p;
            // Pumps pending window messages so the meter can repaint inside the caller's loop. The
            // return value is always false.
            Application.DoEvents();
            return false;
        }
        //meter_on
        public void MeterOn()
        {
            // Calls made while the meter is already open or muted do nothing, so Percent can call
            // this on every qualifying change.
            if ((the_state == false) && (the_mute == false))
            {
                the_state = true;
                TheShadow = new FormShadow();
                TheShadow.Start(ParentForm);
                TheMeter = new FormMeter(GrowRate);
                TheMeter.Start(ParentForm);
                // Status and Percent are copied before the shadow is sized to the meter and faded
                // in.
                TheMeter.Status = Status;
                TheMeter.Percent = Percent;
                TheShadow.ShadowTo(TheMeter);
                TheShadow.FadeIn(TheMeter);
                Application.DoEvents();
            }
        }
        //meter_off
        public void MeterOff()
        {
            if (the_state == true)
            {
                // The fade runs while both forms still exist; nulling them afterwards keeps the
                // references in step with the_state.
                TheShadow.FadeOut(TheMeter);
                TheShadow.Stop();
                TheMeter.Stop();
                TheShadow.Dispose();
                TheMeter.Dispose();
                TheShadow = null;
                TheMeter = null;
                the_state = false;
            }
        }
    }
}
