/*
 * Contract for reporting problems at fatal, error and info levels; Error also takes a silent flag
 * and an optional message and title, the title defaulting to "Error".
 */
using System;

namespace Inspection.Management.Services
{
    public interface IExceptionService
    {
        void Fatal(string log, Exception ex);
        void Error(string log, Exception ex, bool silent = false, string customErrorMessageToDisplay = null, string dialogTitle = "Error");
        void Info(string message);
    }
}
