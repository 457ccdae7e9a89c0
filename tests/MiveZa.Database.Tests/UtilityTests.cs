using MiveZa.Database.Core;
using Xunit;

namespace MiveZa.Database.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void ConnectionStringItemIsReadOrEmpty()
        {
            Assert.Equal("x", Utility.GetItemValueFromConnectionString("Data Source=.;User Id=sa;Password=x", "password"));
            Assert.Equal("", Utility.GetItemValueFromConnectionString("Data Source=.;Password=x", "User Id"));
        }
    }
}
