/*
 * Lists the levels passed to Log, as Server does with LOG_CONSOLE_ERROR and LOG_FILE.
 */
namespace OubHackMS.Logging
{
    enum Level
    {
        LOG_CONSOLE_ERROR,
        LOG_FILE,
        LOG_FILE_ERROR,
        PRINT,
        USER_LOG_CONSOLE,
        USER_LOG_CONSOLE_EXCEPTION,
        USER_LOG_FILE,
        USER_LOG_FILE_EXCEPTION
    }
}
