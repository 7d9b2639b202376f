using App.Strings;
using Xunit;

// Windows Forms under Mono is not safe to drive from several test threads at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuadeRio.Tests
{
    public class StringTableTests
    {
        [Fact]
        public void AccessorGivesItsOwnStableText()
        {
            string first = StringTable.LoadText423();
            Assert.Equal(first, StringTable.LoadText423());
            Assert.NotEqual(first, StringTable.GetString1251());
            Assert.NotEqual(StringTable.CachedString82(), StringTable.LoadText82());
        }
    }
}
