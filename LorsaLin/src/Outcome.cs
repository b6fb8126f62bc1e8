/*
 * Result wrappers that carry either a value or an exception, with Event telling which one is set.
 * Outcome<T, E> holds a value, Outcome<E> reports success with no value, and the OutcomeData types
 * also record whether a success came from an online source or a backup, chosen by the online flag.
 * Callers read Event first, since on success Error is null and on error Element is normally the
 * default of T.
 */
using System;

namespace LorsaLin
{
    using System;

    public class Outcome<T, E> where E : Exception
    {
        private OutcomeEvents _event;
        private T _element;
        private E _error;
        /// <summary>
        /// The value may itself be null or default, so Event, not Element, is what marks success.
        /// </summary>
        public Outcome(T element)
        {
            this._event = OutcomeEvents.success;
            this._element = element;
        }
        public Outcome(E error)
        {
            this._event = OutcomeEvents.error;
            this._error = error;
        }
        
        /// <summary>
        /// Set once by a constructor; no member changes it afterwards.
        /// </summary>
        public OutcomeEvents Event
        {
            get
            {
                return _event;
            }
        }

        public T Element
        {
            get
            {
                return _element;
            }
        }

        public E Error
        {
            get
            {
                return _error;
            }
        }
    }
    
    public class Outcome<E> where E : Exception
    {
        private OutcomeEvents _event;
        private E _error;
        public Outcome()
        {
            this._event = OutcomeEvents.success;
        }
        public Outcome(E error)
        {
            this._event = OutcomeEvents.error;
            this._error = error;
        }
        
        public OutcomeEvents Event
        {
            get
            {
                return _event;
            }
        }

        public E Error
        {
            get
            {
                return _error;
            }
        }
    }
    
    public class OutcomeData<T, E> where E : Exception
    {
        private OutcomeDataEvents _event;
        private T _element;
        private E _error;
        /// <summary>
        /// element must not be null, since its runtime type is read; the Outcome branch is
        /// reachable only when T is a type an Outcome&lt;T, E&gt; converts to, such as object, and
        /// a value typed as Outcome&lt;T, E&gt; picks the overload below instead.
        /// </summary>
        public OutcomeData(T element, bool online)
        {
            //If a outcome object is passed
            if (element.GetType() == typeof(Outcome<T, E>))
            {
                Outcome<T, E> outcome = element as Outcome<T, E>;
                if (outcome.Event == OutcomeEvents.success)
                {
                    if (online)
                    {
                        this._event = OutcomeDataEvents.onlineSuccess;
                    }
                    else
                    {
                        this._event = OutcomeDataEvents.backupSuccess;
                    }
                }
                else
                {
                    this._event = OutcomeDataEvents.error;
                    this._error = outcome.Error;
                }
                // The wrapped outcome's Element is copied in both branches, so on error it carries
                // whatever that outcome held, normally the default of T.
                this._element = outcome.Element;
            }
            else
            {
                if (online)
                {
                    this._event = OutcomeDataEvents.onlineSuccess;
                }
                else
                {
                    this._event = OutcomeDataEvents.backupSuccess;
                }
                // Any other value counts as success, tagged online or backup by the flag.
                this._element = element;
            }
        }
        /// <summary>
        /// Wraps an existing Outcome and tags success with online or backup, as above.
        /// </summary>
        public OutcomeData(Outcome<T, E> outcome, bool online)
        {
            if (outcome.Event == OutcomeEvents.success)
            {
                if (online)
                {
                    this._event = OutcomeDataEvents.onlineSuccess;
                }
                else
                {
                    this._event = OutcomeDataEvents.backupSuccess;
                }
            }
            else
            {
                this._event = OutcomeDataEvents.error;
                this._error = outcome.Error;
            }
            // As above, Element is copied even when the outcome is an error.
            this._element = outcome.Element;
        }
        public OutcomeData(E error)
        {
            this._event = OutcomeDataEvents.error;
            this._error = error;
        }

        public OutcomeDataEvents Event
        {
            get
            {
                return _event;
            }
        }

        public T Element
        {
            get
            {
                return _element;
            }
        }

        public E Error
        {
            get
            {
                return _error;
            }
        }
    }
    
    public class OutcomeData<E> where E : Exception
    {
        private OutcomeDataEvents _event;
        private E _error;
        /// <summary>
        /// Success without a value; online true gives onlineSuccess, false gives backupSuccess.
        /// </summary>
        public OutcomeData(bool online)
        {
            if (online)
            {
                this._event = OutcomeDataEvents.onlineSuccess;
            }
            else
            {
                this._event = OutcomeDataEvents.backupSuccess;
            }
        }

        public OutcomeData(E error)
        {
            this._event = OutcomeDataEvents.error;
            this._error = error;
        }

        public OutcomeDataEvents Event
        {
            get
            {
                return _event;
            } 
        }

        public E Error
        {
            get
            {
                return _error;
            }
        }
    }
}
