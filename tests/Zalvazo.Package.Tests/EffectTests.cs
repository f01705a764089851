using System.IO;
using System.Linq;
using Xunit;
using Zalvazo.Package.ClientsCommons;

namespace Zalvazo.Package.Tests
{
    public class EffectTests
    {
        [Fact]
        public void ReadsAndWritesANestedTree()
        {
            var data = TestData.Bytes(w =>
            {
                // EFFECT02 with four children.
                w.Write(2); w.Write(4);
                // EFFECT12: byte, long, int, one child EFFECT07 (nine pairs), then an inline
                // EFFECT11 body holding key 5 with one EFFECT00.
                w.Write(12); w.Write((byte)1); w.Write(2L); w.Write(3);
                w.Write(1); w.Write(7); for (byte i = 0; i < 18; i++) w.Write(i);
                w.Write(1); w.Write(5); w.Write(1); w.Write(0);
                w.Write(10); w.Write(11); w.Write(12); w.Write(13); w.Write(14); w.Write((byte)15); w.Write(16); w.Write(new byte[] { 17, 18, 19 });
                // EFFECT10 with one EFFECT03, then two ints and a byte.
                w.Write(10); w.Write(1); w.Write(3); w.Write(20); w.Write(21); w.Write((byte)22);
                // EFFECT17 with one EFFECT15, and an EFFECT16 with no entries.
                w.Write(17); w.Write(30); w.Write(1); w.Write(15); w.Write(31L); w.Write(32L); w.Write(33L);
                w.Write(16); w.Write(0);
            });

            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                var effect = new Effect(reader);
                Assert.Equal(data.Length, reader.BaseStream.Position);

                var children = effect.m_effect2.SubEffects;
                Assert.Equal(4, children.Count);
                var e12 = children[0].m_effect12;
                Assert.Equal(3, e12.unknownInt1);
                Assert.Equal(17, e12.SubEffects.Single().m_effect7.UnknownPairs[8].Value);
                var inline = e12.SubSubEffects.EffectsCollection.Single();
                Assert.Equal(5, inline.Key);
                Assert.Equal(16, inline.Value.SubEffects.Single().m_effect0.unknownInt6);
                Assert.Equal(22, children[1].m_effect10.unknownByte1);
                Assert.Equal(33L, children[2].m_effect17.SubEffects.Single().m_effect15.unknownLong3);

                Assert.Equal(data, TestData.Bytes(effect.WriteData));
            }
        }

        [Fact]
        public void UnknownIDReadsNoPayload()
        {
            using (var reader = new BinaryReader(new MemoryStream(TestData.Bytes(w => { w.Write(18); w.Write(99); }))))
            {
                var effect = new Effect(reader);

                Assert.Equal(4, reader.BaseStream.Position);
                Assert.Null(effect.m_effect0);
                Assert.Equal(4, TestData.Bytes(effect.WriteData).Length);
            }
        }
    }
}
