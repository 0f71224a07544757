/*
 * Walks an exception's InnerException chain by recursion. One method joins every message,
 * outermost first, each as "- message" on its own line. The other reports whether any
 * SqlCeException in the chain carries a given NativeError.
 */
using System;
using System.Data.SqlServerCe;

namespace ralbeVia.Utils.Exceptions
{
    public class ExceptionHelper
    {
        public static String GetAllExceptionMessages(Exception ex)
        {
            string msg = String.Format("- {0}{1}", ex.Message, Environment.NewLine);
            if (ex.InnerException != null)
            {
                msg += GetAllExceptionMessages(ex.InnerException);
            }
            return msg;
        }

        public static bool ContainsNativeError(Exception ex, int errorCode)
        {
            var sqlEx = ex as SqlCeException;
            if (sqlEx != null && sqlEx.NativeError == errorCode)
            {
                return true;
            }
            return ex.InnerException != null && ContainsNativeError(ex.InnerException, errorCode);
        }
    }
}
