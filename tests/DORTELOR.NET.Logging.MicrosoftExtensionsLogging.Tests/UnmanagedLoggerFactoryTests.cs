/*
 * Checks that UnmanagedLoggerFactory lets native code log into a managed ILoggerFactory. The
 * created logger's Handle is read as a record of function pointers, and each pointer is turned
 * into a delegate and called the way native code would call it. A recording double shows what
 * arrived. The first test covers logging, level checks, and creating and destroying a child
 * through the record; the second covers a logger made without a name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DORTELOR.NET.Logging.Interface;
using DORTELOR.NET.Logging.MicrosoftExtensionsLogging;
using Microsoft.Extensions.Logging;
using Xunit;

namespace DORTELOR.NET.Logging.MicrosoftExtensionsLogging.Tests
{
    public class UnmanagedLoggerFactoryTests
    {
        /// <summary>
        /// Acts as both factory and logger: CreateLogger records the category and returns this same
        /// instance, so every logger appends to one Lines list as level, colon, message.
        /// </summary>
        private sealed class ListLoggerFactory : ILoggerFactory, ILogger
        {
            public readonly List<string> Lines = new List<string>();
            /// <summary>
            /// Log and IsEnabled drop anything below this level, which is why the debug check reads
            /// false.
            /// </summary>
            public LogLevel Minimum = LogLevel.Information;
            public readonly List<string> Names = new List<string>();
            public ILogger CreateLogger(string categoryName) { Names.Add(categoryName); return this; }
            public void AddProvider(ILoggerProvider provider) { }
            public void Dispose() { }
            public IDisposable BeginScope<TState>(TState state) => null;
            public bool IsEnabled(LogLevel logLevel) => logLevel >= Minimum;
            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            { if (IsEnabled(logLevel)) Lines.Add(logLevel + ":" + formatter(state, exception)); }
        }

        // Reads the function pointer of the record's field at the given slot, as native code does.
        private static T Fn<T>(IntPtr block, int slot) where T : Delegate
            => Marshal.GetDelegateForFunctionPointer<T>(Marshal.ReadIntPtr(block, slot * IntPtr.Size));

        [Fact]
        public void NativeSideLogsThroughTheRecordsFunctionPointers()
        {
            var sink = new ListLoggerFactory();
            using (var factory = new UnmanagedLoggerFactory(sink))
            {
                var logger = factory.CreateLogger("native");
                var block = logger.Handle;
                var msg = Marshal.StringToHGlobalUni("hello č");
                try
                {
                    Fn<InfoFn>(block, 10)(block, msg);
                    Fn<FatalFn>(block, 7)(block, msg);
                    Fn<DebugFn>(block, 11)(block, msg);
                }
                finally { Marshal.FreeHGlobal(msg); }

                // The call through the DebugFn slot is below Information and leaves no line, while
                // the call through the FatalFn slot arrives at Critical.
                Assert.Equal(new[] { "Information:hello č", "Critical:hello č" }, sink.Lines);
                Assert.True(Fn<IsErrorFn>(block, 3)(block));
                Assert.False(Fn<IsDebugFn>(block, 6)(block));

                // Native code makes a second logger through the record's own create callback.
                var name = Marshal.StringToHGlobalUni("child");
                // Names is compared only after the native string is freed, so the category must
                // already be held as a managed string by then.
                Assert.True(Fn<CreateLoggerFn>(block, 0)(name, out var child));
                Marshal.FreeHGlobal(name);
                Assert.Equal(new[] { "native", "child" }, sink.Names);
                Fn<DestroyLoggerFn>(block, 1)(child);
                // Destroying the same child handle a second time must not throw, or the test
                // fails.
                Fn<DestroyLoggerFn>(block, 1)(child);
            }
        }

        [Fact]
        public void NullNameBecomesPlaceholderCategory()
        {
            var sink = new ListLoggerFactory();
            using var factory = new UnmanagedLoggerFactory(sink);
            factory.CreateLogger();
            Assert.Equal(new[] { "<null>" }, sink.Names);
        }
    }
}
