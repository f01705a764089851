using System.IO;
using System.Text;
using Xunit;
using Zalvazo.Package.ClientsCommons;

namespace Zalvazo.Package.Tests
{
    public class StringDictionaryTests
    {
        [Fact]
        public void LoadsAndSavesUtf8Strings()
        {
            var data = TestData.Bytes(w =>
            {
                w.Write(5L); w.Write(2u); w.Write((short)6);
                foreach (var text in new[] { "plain", "ünïcødé ✓" })
                {
                    var bytes = Encoding.UTF8.GetBytes(text);
                    w.Write((ushort)bytes.Length); w.Write(bytes);
                }
            });

            var dictionary = new StringDictionary(data);
            Assert.Equal(new[] { "plain", "ünïcødé ✓" }, dictionary.Strings);

            var file = TestData.TempFile();
            dictionary.Save(file);
            Assert.Equal(data, File.ReadAllBytes(file));
            Assert.Equal(2u, new StringDictionary(file).StringsCount);
            File.Delete(file);
        }
    }
}
