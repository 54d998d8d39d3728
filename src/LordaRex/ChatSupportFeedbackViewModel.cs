/*
 * Holds the state of the rating form: a star rating, three complaint checkboxes, free text and the
 * form's own visibility, each raising change notices through BindableBase.Set. Pressing the send
 * command only raises SendFeedbackRequested. The subscriber (ChatSupportManager here) reads these
 * properties, builds the message and hides the form, so the form does not clear or hide itself.
 */
using System;
using System.Windows;
using System.Windows.Input;
using WpfControls.Common;

namespace LordaRex
{
    public class ChatSupportFeedbackViewModel :
        BindableBase
    {
        private int ratingValue;
        private bool problemNotSolved;
        private bool mediocreSpeed;
        private bool poorKnowledge;
        private string draftMessage;
        private Visibility visibility;

        public ChatSupportFeedbackViewModel()
        {
            SendCommand = new SimpleCommand(ExecuteSendCommand);
        }

        public event EventHandler SendFeedbackRequested;

        public Visibility Visibility 
        {
            get 
            {
                return visibility;
            }
            set
            {
                Set(ref visibility, value);
            }
        }

        /// <summary>
        /// The manager sets this from the message view's rating event before the form is shown;
        /// nothing here limits its range.
        /// </summary>
        public int RatingValue
        {
            get
            {
                return ratingValue;
            }
            set
            {
                Set(ref ratingValue, value);
            }
        }

        /// <summary>
        /// Built on each read from the three checkbox fields, combined as flags. For example,
        /// ProblemNotSolved and PoorKnowledge ticked give ProblemNotSolved | PoorKnowledge, and
        /// nothing ticked gives None. It raises no change notice of its own.
        /// </summary>
        public RatingFeedback RatingFeedback
        {
            get 
            {
                var feedback = RatingFeedback.None;
                if (problemNotSolved)
                {
                    feedback |= RatingFeedback.ProblemNotSolved;
                }
                if (mediocreSpeed)
                {
                    feedback |= RatingFeedback.MediocreSpeed;
                }
                if (poorKnowledge)
                {
                    feedback |= RatingFeedback.PoorKnowledge;
                }
                return feedback;
            }
        }

        public bool ProblemNotSolved
        {
            get
            {
                return problemNotSolved;
            }
            set 
            {
                Set(ref problemNotSolved, value);
            }
        }

        public bool MediocreSpeed
        {
            get
            {
                return mediocreSpeed;
            }
            set
            {
                Set(ref mediocreSpeed, value);
            }
        }

        public bool PoorKnowledge
        {
            get
            {
                return poorKnowledge;
            }
            set
            {
                Set(ref poorKnowledge, value);
            }
        }

        public string Message
        {
            get 
            {
                return draftMessage;
            }
            set 
            { 
                Set(ref draftMessage, value);
            }
        }

        public ICommand SendCommand { get; }

        /// <summary>
        /// The command parameter is not used.
        /// </summary>
        private void ExecuteSendCommand(object obj)
        {
            SendFeedbackRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
