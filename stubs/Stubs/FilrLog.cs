// Stand-in for the sync client's logging library; it is not the real library. It writes each
// message to standard error.
using System;

namespace FilrLog
{
    public interface IFilrLog
    {
        void Error(string format, params object[] args);
    }

    public static class FilrLogManager
    {
        public static IFilrLog GetLogger(Type type)
        {
            return new ConsoleLog(type.Name);
        }

        private class ConsoleLog : IFilrLog
        {
            private readonly string _name;

            public ConsoleLog(string name)
            {
                _name = name;
            }

            public void Error(string format, params object[] args)
            {
                Console.Error.WriteLine(_name + ": " + string.Format(format, args));
            }
        }
    }
}
