/*
 * Provides error-handling pieces. Enum values map to display text through a Description attribute,
 * ComErrorException carries a numeric code as its HRESULT, and ErrorQueue keeps a locked first-in,
 * first-out list of code and message pairs. Queuing an entry, and draining the last one, notify
 * the owning session. NewErrorAndThrow throws the given code directly when the queue is empty;
 * otherwise it queues the entry and throws a CheckErrorQueue exception.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace Keysight.M9420.Util
{
    public class Description : Attribute
    {
        public Description(string value) { Text = value; }
        public string Text { get; private set; }

        public static string GetAttribute(Enum e)
        {
            // Looks up the enum field by its name and returns the text of the first Description on
            // it, falling back to the name when there is none.
            System.Reflection.FieldInfo f = e.GetType().GetField(e.ToString());
            Description[] da = (Description[])f.GetCustomAttributes(typeof(Description), false);
            if (da.Length > 0)
            {
                return da[0].Text;
            }
            else
            {
                return e.ToString();
            }
        }

        public static IList ToList(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // Each entry pairs an enum value with its text, in the order Enum.GetValues returns
            // them.
            ArrayList list = new ArrayList();
            Array enumValues = Enum.GetValues(type);

            foreach (Enum value in enumValues)
            {
                list.Add(new System.Collections.DictionaryEntry(value, GetAttribute(value)));
            }
            return list;
        }

        public static Enum FindByDescription(String description, Type type)
        {
            IList list = ToList(type);

            // Matching is an exact, case-sensitive string comparison, and the first match in list
            // order wins when two values share a text. If nothing matches, the method throws
            // ParameterValidationError.
            foreach (System.Collections.DictionaryEntry item in list)
            {
                if (description.Equals(item.Value))
                {
                    return (Enum)item.Key;
                }
            }
            throw new Util.ComErrorException((int)M9420ErrorEnums.ParameterValidationError, string.Format("No matching value {0} in Type {1}", description, type.Name));
        }
    }
    public class ComErrorException : System.Runtime.InteropServices.COMException
    {
        /// <summary>
        /// Both constructors assign HResult explicitly. The second passes the inner exception to
        /// the base class and sets the code afterwards, so HResultCode returns the given value in
        /// both cases.
        /// </summary>
        public ComErrorException(int hresult, string descr) : base(descr, hresult) { this.HResult = hresult; }
        public ComErrorException(int hresult, string descr, System.Exception inner) : base(descr, inner) { this.HResult = hresult; }
        public int HResultCode { get { return this.HResult; } }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    class ErrorEntry
    {
        internal ErrorEntry(int code, string message)
        {
            Code = code;
            Message = message;
        }

        internal int Code
        {
            get;
            private set;
        }

        internal string Message
        {
            get;
            private set;
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class ErrorQueue
    {

        private const string NO_ERROR = "No Error.";
        /// <summary>
        /// Serves both as storage and as the lock object. Entries are appended at the end and read
        /// from index 0.
        /// </summary>
        readonly IList<ErrorEntry> mEntries;
        readonly BaseApiSession mSession;

        public ErrorQueue(BaseApiSession session)
        {
            mEntries = new List<ErrorEntry>();
            mSession = session;
            // LogLevel filters only the three-argument NewError; the other two overloads always
            // queue.
            LogLevel = ErrorSeverity.All;
        }

        public ErrorSeverity LogLevel
        {
            get;
            set;
        }

        public void NewError(int code, Exception ex)
        {
            lock (mEntries)
            {
                // The session is notified inside the lock, after the entry has been added.
                mEntries.Add(new ErrorEntry(code, ex.Message));
                mSession.NotifyOfErrorEvent(ErrorQueueEvent.NewErrorQueued);
            }
        }

        public void NewError(int code, string message)
        {
            lock (mEntries)
            {
                mEntries.Add(new ErrorEntry(code, message));
                mSession.NotifyOfErrorEvent(ErrorQueueEvent.NewErrorQueued);
            }
        }

        public void NewError(int code, string message, ErrorSeverity severity)
        {
            // An entry whose severity is below LogLevel is dropped without any notification.
            if (severity >= LogLevel)
            {
                lock (mEntries)
                {
                    mEntries.Add(new ErrorEntry(code, message));
                    mSession.NotifyOfErrorEvent(ErrorQueueEvent.NewErrorQueued);
                }
            }
        }

        public void NewErrorAndThrow(int code, string message)
        {
            // With an empty queue, nothing is queued and the exception carries the given code and
            // message. Otherwise the entry is queued and the thrown code is CheckErrorQueue with
            // its Description text; for example, with one pending entry, a call adds a second and
            // throws CheckErrorQueue.
            if (!IsEmpty)
            {
                NewError(code, message);
                throw new ComErrorException((int)M9420ErrorEnums.CheckErrorQueue, Description.GetAttribute(M9420ErrorEnums.CheckErrorQueue));
            }
            else
                throw new ComErrorException(code, message);
        }

        public void NewErrorAndThrow(int code, string message, Exception ex)
        {
            // Makes the same choice as the two-argument overload; the inner exception is attached
            // only on the empty-queue path.
            if (!IsEmpty)
            {
                NewError(code, message);
                throw new ComErrorException((int)M9420ErrorEnums.CheckErrorQueue, Description.GetAttribute(M9420ErrorEnums.CheckErrorQueue));
            }
            else
                throw new ComErrorException(code, message, ex);
        }

        public bool IsEmpty
        {
            get
            {
                lock (mEntries)
                {
                    return mEntries.Count == 0;
                }
            }
        }

        public void Query(out int code, out string message)
        {
            lock (mEntries)
            {
                // IsEmpty takes the same lock again, which Monitor allows on the thread that
                // already holds it. An empty queue yields code 0 and the NO_ERROR text, and
                // nothing is removed.
                if (IsEmpty)
                {
                    code = 0;
                    message = NO_ERROR;
                }
                else
                {
                    code = mEntries[0].Code;
                    message = mEntries[0].Message;

                    // The oldest entry is removed after it is read, and QueueCleared fires only
                    // when this removal empties the queue.
                    mEntries.RemoveAt(0);
                    if (IsEmpty)
                    {
                        mSession.NotifyOfErrorEvent(ErrorQueueEvent.QueueCleared);
                    }
                }
            }
        }
    }
}
