/*
 * Tests two helpers: one reads a single item from a connection string, and the other loads a data
 * type list from an XML file chosen by the caller's type name and a two-digit main version.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using MiveZa.Database.Core;
using MiveZa.Database.Core.Helpers;
using Xunit;

namespace MiveZa.Database.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void ConnectionStringItemIsReadOrEmpty()
        {
            // The key is matched regardless of case, and a missing key gives the empty string.
            Assert.Equal("x", Utility.GetItemValueFromConnectionString("Data Source=.;User Id=sa;Password=x", "password"));
            Assert.Equal("", Utility.GetItemValueFromConnectionString("Data Source=.;Password=x", "User Id"));
        }

        [Fact]
        public void DataTypesAreReadForEachMainVersion()
        {
            // The :00 format pads the version to two digits, so this writes UtilityTests07.xml and
            // UtilityTests08.xml into the DataTypes folder, and each version reads back its own
            // list.
            foreach (var version in new[] {7, 8})
                using (var file = File.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataTypes", $"UtilityTests{version:00}.xml")))
                    new XmlSerializer(typeof(List<DbDataType>)).Serialize(file, new List<DbDataType> {new DbDataType {Name = "v" + version}});
            Assert.Equal("v7", DbDataTypeHelper.GetDataTypes(typeof(UtilityTests), 7)[0].Name);
            Assert.Equal("v8", DbDataTypeHelper.GetDataTypes(typeof(UtilityTests), 8)[0].Name);
        }
    }
}
