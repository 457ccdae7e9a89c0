using MiveZa.Database.Core;
using MiveZa.Database.Objects;
using Xunit;

namespace MiveZa.Database.Tests
{
    public class DatabaseObjectsTests
    {
        [Theory]
        [InlineData("((0))", "0")]
        [InlineData("('5')", "5")]
        [InlineData("('abc')", "'abc'")]
        [InlineData("(getdate())", "getdate()")]
        public void ColumnDefaultValueIsUnwrapped(string stored, string expected)
        {
            Assert.Equal(expected, new Column {DefaultValue = stored}.DefaultValue);
        }

        [Fact]
        public void IdentityInDataTypeSetsAutoIncrement()
        {
            var column = new Column {DataType = "int identity(1,1)"};
            Assert.Equal("int", column.DataType);
            Assert.True(column.AutoIncrement);
        }

        [Theory]
        [InlineData("Data Source=.;User Id=sa;Password=x", "user id", "sa")]
        [InlineData("Data Source=.;User Id=sa;Password=x", "Password", "x")]
        [InlineData("Data Source=.;Password=x", "User Id", "")]
        public void ConnectionStringItemIsRead(string connectionString, string item, string expected)
        {
            Assert.Equal(expected, Utility.GetItemValueFromConnectionString(connectionString, item));
        }
    }
}
