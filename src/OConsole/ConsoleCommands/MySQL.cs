/*
 * Declares an empty class with no commands or members.
 */
namespace OubHackMS.OConsole.ConsoleCommands
{
    class MySQL
    {
    }
}
