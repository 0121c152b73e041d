using System;
using System.IO;
using System.Text;
using ShareNameSpace;
using Xunit;

namespace HokmAndroid.Tests
{
    public class ShareTests
    {
        [Fact] // ints travel as three base-100 digits, lowest first: 0 to 999999, and nothing else
        public void IntsAreThreeBase100Digits()
        {
            Assert.Equal(new byte[] { 56, 34, 12 }, ShareFunctions.WriteInt(123456));
            foreach (var i in new[] { 0, 99, 100, 9999, 10000, 999999 })
            {
                Assert.Equal(i, ShareFunctions.ReadInt(new MemoryStream(ShareFunctions.WriteInt(i))));
            }
            Assert.Throws<OverflowException>(() => ShareFunctions.WriteInt(1000000));
            Assert.Throws<OverflowException>(() => ShareFunctions.WriteInt(-1));
            // so room codes wrap within them
            var counter = ShareRoom.CodeCounter;
            ShareRoom.CodeCounter = 999999;
            Assert.Equal(999999, new ShareRoom("a").Code);
            Assert.Equal(0, new ShareRoom("b").Code);
            ShareRoom.CodeCounter = counter;
        }

        [Fact] // strings: their UTF-8 byte count as an int, then the bytes; null goes as empty
        public void StringsCarryTheirUtf8ByteCount()
        {
            var s = "سلام علی، 12";
            var b = ShareFunctions.WriteString(s);
            Assert.Equal(Encoding.UTF8.GetByteCount(s), ShareFunctions.ReadInt(new MemoryStream(b)));
            Assert.Equal(s, ShareFunctions.ReadString(new MemoryStream(b)));
            Assert.Equal(new byte[3], ShareFunctions.WriteString(null));
        }

        [Fact] // objects: a length-prefixed array the reader turns back into the string[][]
        public void ObjectsComeBackAsTheyWereWritten()
        {
            var m = new[] { new[] { "sara", "سلام", "2024-5-6-7-8-9" }, new[] { "reza", "", "2024-1-1-0-0-0" } };
            var back = ShareFunctions.ArrayToObject(ShareFunctions.ReadArray(new MemoryStream(ShareFunctions.WriteObject(m))));
            Assert.Equal(m, (string[][])back);
        }
    }
}
