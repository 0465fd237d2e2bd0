/*
 * Names SQL Server error numbers so callers can recognize constraint violations by name.
 */
namespace Telravex.Acs.Dal
{
    public static class DbHelpers
    {
        public const int SQL_FOREIGN_KEY_VIOLATION = 547;
        public const int SQL_UNIQUE_KEY_CONSTRAINT_VIOLATION = 2627;
    }
}
