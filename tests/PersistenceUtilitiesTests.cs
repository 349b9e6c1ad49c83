/*
 * Checks the persistence helpers from outside. The serializer tests turn the serialized bytes back
 * into UTF-8 JSON and read the envelope through its short keys. One of them reaches the private
 * read path by reflection and feeds it altered content. The list test records the list's joined
 * contents from inside its own change handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Persistence.Utilities;
using MelmeNix.Runtime.Utilities;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class PersistenceUtilitiesTests
    {
        [Fact]
        public void S1_SerializerWritesEnvelopeAndSameDataGivesSameHash()
        {
            var serializer = new StandardSerializer(new Sha256HashCalculator());
            // The first and second calls serialize equal arrays so their hashes can be compared;
            // the third call's array differs from them in one element.
            JObject first = JObject.Parse(Encoding.UTF8.GetString(serializer.Serialize(new[] { "a", "b" })));
            JObject second = JObject.Parse(Encoding.UTF8.GetString(serializer.Serialize(new[] { "a", "b" })));
            JObject other = JObject.Parse(Encoding.UTF8.GetString(serializer.Serialize(new[] { "a", "c" })));

            // StartsWith checks only the leading type and assembly name, so version and key parts
            // of the stored type name are not pinned.
            Assert.StartsWith("System.String[], mscorlib", (string)first["A"]);
            // The "c" field holds base64 of the data's JSON text, so decoding it gives back the
            // array literal ["a","b"].
            Assert.Equal("[\"a\",\"b\"]", Encoding.UTF8.GetString(Convert.FromBase64String((string)first["c"])));
            Assert.Empty((JArray)first["k"]);
            Assert.NotEqual("", (string)first["h"]);
            Assert.Equal((string)first["h"], (string)second["h"]);
            Assert.NotEqual((string)first["h"], (string)other["h"]);
        }

        [Fact]
        public void F2_SerializerRefusesAlteredDataWhoseHashWasEmptied()
        {
            var serializer = new StandardSerializer(new Sha256HashCalculator());
            JObject data = JObject.Parse(Encoding.UTF8.GetString(serializer.Serialize(new[] { "a" })));
            // The content is swapped for ["b"] and the hash is blanked, so the read must notice
            // the change without a hash to compare.
            data["c"] = Convert.ToBase64String(Encoding.UTF8.GetBytes("[\"b\"]"));
            data["h"] = "";
            // DataInfo and Deserialize are not public, so both are reached by reflection, and the
            // edited JSON is read into the envelope type with DataContractJsonSerializer.
            Type infoType = typeof(StandardSerializer).GetNestedType("DataInfo", BindingFlags.NonPublic);
            object info = new DataContractJsonSerializer(infoType).ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(data.ToString())));
            MethodInfo read = typeof(StandardSerializer).GetMethod("Deserialize", BindingFlags.NonPublic | BindingFlags.Instance).MakeGenericMethod(typeof(string[]));

            // MethodInfo.Invoke wraps whatever the method throws in TargetInvocationException, so
            // the real exception is checked through InnerException.
            var e = Assert.Throws<TargetInvocationException>(() => read.Invoke(serializer, new[] { info, null }));
            Assert.IsType<DataCorruptionException>(e.InnerException);
        }

        [Fact]
        public void S2_TrackingChangeListReportsAddRemoveAndReplace()
        {
            var list = new TrackingChangeList<string>();
            var seen = new List<string>();
            // The handler joins the list while the event runs, so each entry is the list's state
            // after one change and each raised event adds one entry.
            list.Changed += () => seen.Add(string.Join(",", list));

            list.Add("a");
            list.AddRange(new[] { "b", "c" });
            list.Remove("b");
            list[0] = "x";
            list.ReplaceOrAddItem(s => s == "c", "d");
            list.ReplaceOrAddItem(s => s == "none", "e");
            list.Insert(0, "f");
            list.RemoveAt(1);

            // Trace: a; AddRange gives one entry, a,b,c; Remove b gives a,c; the indexer gives
            // x,c; a matching ReplaceOrAddItem swaps c for d; a non-matching one appends e; Insert
            // gives f,x,d,e; RemoveAt(1) drops x.
            Assert.Equal(new[] { "a", "a,b,c", "a,c", "x,c", "x,d", "x,d,e", "f,x,d,e", "f,d,e" }, seen);
        }
    }
}
