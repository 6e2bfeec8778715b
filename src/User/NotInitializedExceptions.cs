/*
 * Defines two exception types for a user object that was not initialized, one for the system user
 * and one for a required user; each has a fixed Polish default message and otherwise passes its
 * message, inner exception or serialization data straight to Exception.
 */
using System;

namespace elmeTia.Utilities.User
{
    namespace Utilities
    {
        #region Wyjątek użytkownika systemowego -------------------------------------------
        public class Cl_SystemUserNotInitializedException : Exception
        {
            #region Konstruktory
            /// <summary>
            /// The parameterless form uses a fixed Polish message saying the system user object was
            /// not initialized, so callers need not supply any text.
            /// </summary>
            public Cl_SystemUserNotInitializedException() : base("Nie zainicjalizowano obiektu użytkownika systemowego")
            {
            }

            public Cl_SystemUserNotInitializedException(string vrpMessage) : base(vrpMessage)
            {
            }

            public Cl_SystemUserNotInitializedException(string vrpMessage, Exception vrpInnerException) : base(vrpMessage, vrpInnerException)
            {
            }

            /// <summary>
            /// The protected serialization constructor lets the base Exception rebuild the
            /// exception from SerializationInfo.
            /// </summary>
            protected Cl_SystemUserNotInitializedException(System.Runtime.Serialization.SerializationInfo vrpInfo, System.Runtime.Serialization.StreamingContext vrpContext) : base(vrpInfo, vrpContext)
            {
            } 
            #endregion
        } 
        #endregion

        #region Wyjątek użytkownika wymaganego
        public class Cl_UserNotInitializedException : Exception
        {
            #region Konstruktory
            /// <summary>
            /// This default message differs from the system-user one only by dropping the word for
            /// "system", so the text alone tells the two cases apart.
            /// </summary>
            public Cl_UserNotInitializedException() : base("Nie zainicjalizowano obiektu użytkownika")
            {
            }

            public Cl_UserNotInitializedException(string vrpMessage) : base(vrpMessage)
            {
            }

            public Cl_UserNotInitializedException(string vrpMessage, Exception vrpInnerException) : base(vrpMessage, vrpInnerException)
            {
            }

            protected Cl_UserNotInitializedException(System.Runtime.Serialization.SerializationInfo vrpInfo, System.Runtime.Serialization.StreamingContext vrpContext) : base(vrpInfo, vrpContext)
            {
            }
            #endregion
        } 
        #endregion
    }
} 
