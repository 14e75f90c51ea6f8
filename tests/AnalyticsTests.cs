/*
 * Checks that AnalyticsParameterBuilder writes into the dictionary it is given, returns that same
 * dictionary from Build, throws ArgumentException when a key is added a second time, and, with no
 * dictionary given, builds one holding the added key.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace MyTPS.Tests
{
    // The analytics parameter builder.
    public class AnalyticsTests : GameTest
    {
        [Fact]
        public void BuilderFillsTheCallersMapAndRefusesAKeyTwice()
        {
            var map = new Dictionary<string, object>();
            var builder = new AnalyticsParameterBuilder(map).Add("weapon", "ak47").Add("cost", 300);
            Assert.Same(map, builder.Build());
            Assert.Equal("ak47", map["weapon"]);
            Assert.Throws<ArgumentException>(() => builder.Add("cost", 1));
            Assert.Single(new AnalyticsParameterBuilder().Add("k", 1).Build());
        }
    }
}
