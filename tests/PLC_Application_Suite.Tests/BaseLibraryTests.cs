using System;
using System.IO;
using ApplicationSuiteLibrary;
using Xunit;

namespace PLC_Application_Suite.Tests
{
    public class BaseLibraryTests
    {
        [Fact]
        public void WordArrayParsesHexWordsAndWritesThemLittleEndian()
        {
            WordArray words = new WordArray("FE80 0 7755", ' ');
            MemoryStream ms = new MemoryStream();
            words.MakeMessage(ms);
            Assert.Equal(new byte[] { 0x80, 0xFE, 0, 0, 0x55, 0x77 }, ms.ToArray());

            WordArray read = new WordArray(3);
            Assert.Equal(6, read.ReadMessasge(ms.ToArray(), 0));
            Assert.Equal(new ushort[] { 0xFE80, 0, 0x7755 }, (ushort[])read);
        }
    }
}
