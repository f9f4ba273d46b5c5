/*
 * Exercises the KAOle helper's late-bound access to an object graph through dotted paths, using
 * plain nested classes: App holds a Docs collection with an indexer and an Active document, and
 * Doc has an overloaded Describe. GetProp, SetProp and Call take either an explicit start object
 * or start at the ComObject root. Any extra argument applies to the last segment, as an index or
 * as a method argument. Further tests inspect FComList, the helper's cache of objects by path,
 * which stays empty for ordinary objects, keeps one entry per path for System.__ComObject graphs,
 * and is emptied when ComObject is replaced.
 */
using System.Collections.Generic;
using BELNOTEC.Data.JaltaRex.KAOle;
using Borland.Vcl.Classes;
using Xunit;

namespace Project1.Tests
{
    public class KAOleTests
    {
        /// <summary>
        /// Describe is overloaded, and the tests expect no argument or a single null to select the
        /// parameterless overload and a string to select the one with a prefix.
        /// </summary>
        public class Doc
        {
            public string Title { get; set; }
            public string Describe() { return "Doc " + Title; }
            public string Describe(string Prefix) { return Prefix + Title; }
        }

        public class Docs
        {
            private readonly List<Doc> FList = new List<Doc> { new Doc { Title = "A" }, new Doc { Title = "B" } };
            public int Count { get { return FList.Count; } }
            /// <summary>
            /// The C# indexer is named Item for late binding, which is why paths end in Item with
            /// the index as the argument.
            /// </summary>
            public Doc this[int Index] { get { return FList[Index]; } set { FList[Index] = value; } }
        }

        public class App
        {
            public Docs Documents { get; } = new Docs();
            /// <summary>
            /// Null until a test assigns it, so paths through Active break early.
            /// </summary>
            public Doc Active { get; set; }
        }

        [Fact]
        public void GetPropWalksADottedPath()
        {
            var App = new App();
            var Ole = new TKAOle(null) { ComObject = App };
            // With an explicit start object the path is read from that object; without one it
            // starts at ComObject.
            Assert.Equal(2, Ole.GetProp(App, "Documents.Count"));
            Assert.Equal("B", Ole.GetProp(App, "Documents.Item", 1) is Doc D ? D.Title : null);
            Assert.Equal("A", ((Doc) Ole.GetProp("Documents.Item", 0)).Title);
            Assert.Equal(2, Ole.GetProp("Documents.Count"));
            // Active is null, so the walk stops at that segment and yields null instead of
            // throwing.
            Assert.Null(Ole.GetProp("Active.Title"));
            // An extra argument on a path that breaks early changes nothing; the result is still
            // null.
            Assert.Null(Ole.GetProp(App, "Active.Title", "x"));
            Assert.Null(Ole.GetProp(App, "Active.Title"));
        }

        [Fact]
        public void SetPropSetsAtTheEndOfAPath()
        {
            var App = new App();
            var Ole = new TKAOle(null) { ComObject = App };
            // The last argument is the value to assign and the one before it indexes Item, so
            // Documents[1] is replaced.
            Ole.SetProp(App, "Documents.Item", 1, new Doc { Title = "C" });
            Assert.Equal("C", App.Documents[1].Title);
            // Makes the first document active, so the next call edits Documents[0] through the
            // Active segment.
            Ole.SetProp("Active", new object[] { App.Documents[0] });
            Ole.SetProp("Active.Title", new object[] { "Z" });
            Assert.Equal("Z", App.Documents[0].Title);
            // Setting through a null segment assigns nothing and returns null.
            Assert.Null(Ole.SetProp(new App(), "Active.Title", "Y"));
        }

        [Fact]
        public void CallInvokesAMethodAtTheEndOfAPath()
        {
            var App = new App();
            var Ole = new TKAOle(null) { ComObject = App };
            Assert.Equal("Doc A", Ole.Call(App.Documents[0], "Describe"));
            // A single null argument still resolves to the parameterless overload.
            Assert.Equal("Doc A", Ole.Call(App.Documents[0], "Describe", (object) null));
            Assert.Equal("> B", Ole.Call(App.Documents[1], "Describe", "> "));
            App.Active = App.Documents[1];
            // Active must be set first, or the walk to Describe would stop at null.
            Assert.Equal("Doc B", Ole.Call("Active.Describe"));
            Assert.Equal("- B", Ole.Call("Active.Describe", new object[] { "- " }));
        }

        [Fact]
        public void TheCacheHoldsOnlyComObjectsAndIsClearedWithTheRoot()
        {
            var App = new App();
            var Ole = new TKAOle(null) { ComObject = App };
            // App is an ordinary object, so reading through Documents caches nothing.
            Ole.GetProp("Documents.Count");
            Assert.Equal(0, Ole.FComList.Count);

            var Cached = new Docs();
            // A hand-seeded entry wins over the real graph: GetProp returns the seeded Docs and
            // not App.Documents.
            Ole.FComList.AddObject("Documents", Cached);
            Assert.Same(Cached, Ole.GetProp("Documents"));
            // Replacing the root empties the cache, since its entries were paths from the old
            // root.
            Ole.ComObject = new App();
            Assert.Equal(0, Ole.FComList.Count);
        }

        [Fact]
        public void TheCacheKeepsOneEntryForEachPathFromTheRoot()
        {
            var Root = new System.__ComObject { Child = new System.__ComObject { Name = "root's" } };
            var Other = new System.__ComObject { Child = new System.__ComObject { Name = "other's" } };
            var Ole = new TKAOle(null) { ComObject = Root };
            // Empty is null on the root; the final count of 1 shows that reading it leaves no
            // entry.
            Assert.Null(Ole.GetProp("Empty"));
            // Walking another graph does not replace the root's Child, as the next assertion
            // shows.
            Assert.Equal("other's", Ole.GetProp(Other, "Child.Name", (object) null));
            Assert.Same(Root.Child, Ole.GetProp("Child"));
            Ole.GetProp("Child.Name");
            Ole.GetProp("Child.Name");
            // Repeated reads of one path reuse its entry, so Child is cached once.
            Assert.Equal(1, Ole.FComList.Count);
        }

        [Fact]
        public void AssignTakesTheObjectAndTheCache()
        {
            var Owner = new TKAOle(null);
            // Created through the class factory with an owner, checking that the owner is passed
            // through.
            var Source = (TKAOle) TKAOle.TKAOle_C.Instance.Create(Owner);
            Assert.Same(Owner, TComponentHelper.get_Owner(Source));
            Source.ComObject = new App();
            Source.FComList.AddObject("Documents", new Docs());

            var Copy = new TKAOle(null);
            // Assign shares the same ComObject and the same cached object instance with the copy.
            Copy.Assign(Source);
            Assert.Same(Source.ComObject, Copy.ComObject);
            Assert.Equal("Documents", Copy.FComList.get_Strings(0));
            Assert.Same(Source.FComList.get_Objects(0), Copy.FComList.get_Objects(0));

            // A second Dispose must not throw.
            Copy.Dispose();
            Copy.Dispose();
        }
    }
}

namespace System
{
    /// <summary>An object whose type reads as a COM object's, as the helper's cache asks.</summary>
    public class __ComObject
    {
        /// <summary>
        /// Child and Empty let tests build a two-segment path and a path whose first segment is
        /// null.
        /// </summary>
        public __ComObject Child { get; set; }
        public __ComObject Empty { get; set; }
        public string Name { get; set; }
    }
}
