using System.Runtime.CompilerServices;
using GUI;
using NetProtocol.Managers;
using Xunit;

namespace DormeVio.Tests.Start
{
    /// <summary>
    /// What the program's start sets before the start bar: windows opened (or restored) before
    /// sign-in build their quotes from ad.xml's descriptions.
    /// </summary>
    public class ProgramStartTests
    {
        [Fact]
        public void The_protocol_descriptions_are_read_before_sign_in()
        {
            DormeVio.Tests.Common.CommonSetup.Prepare();
            RuntimeHelpers.RunClassConstructor(typeof(MainForm).Assembly.GetType("DormeVio.Program").TypeHandle);
            try
            {
                Assert.NotEmpty(PackManager.Instance.GetMessages());
            }
            finally
            {
                // the tests after this one sign in without the sign-in dialog's reset
                false.ApplyDesignMode();
            }
        }
    }
}
