using System;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// One program (services, login, main window) for the tests of a run: the services are
    /// process-wide, as in the program.
    /// </summary>
    public class ProgramFixture : IDisposable
    {
        public readonly TestProgram Program = new TestProgram();

        public void Dispose()
        {
            Program.Dispose();
        }
    }

    [CollectionDefinition("Program")]
    public class ProgramCollection : ICollectionFixture<ProgramFixture>
    {
    }
}
