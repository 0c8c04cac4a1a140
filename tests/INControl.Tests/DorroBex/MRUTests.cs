/*
 * Checks that MRU shows recent file paths newest first under a Recent popup menu, caps them at
 * MaxItems, and stores them so that a new MRU with the same suffix reads them back. Each test uses
 * a fresh GUID suffix, and TearDown deletes the matching "MRU_" registry data key, so runs never
 * see each other's lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorroBex;
using Infragistics.Win.UltraWinToolbars;
using NUnit.Framework;
using TalteDex;

namespace INControl.Tests.DorroBex
{
    [TestFixture]
    public class MRUTests
    {
        private string suffix;

        [SetUp]
        public void SetUp()
        {
            this.suffix = "Test" + Guid.NewGuid().ToString("N");
        }

        [TearDown]
        public void TearDown()
        {
            RegistryUtil.DeleteDataKey("MRU_" + this.suffix);
        }

        private static List<string> Captions(PopupMenuTool menu)
        {
            return menu.Tools.Select(t => t.SharedProps.Caption).ToList();
        }

        [Test]
        public void InsertedFilesShowNewestFirstUpToTheLimitAndAreReadBack()
        {
            var manager = new UltraToolbarsManager();
            var recent = new PopupMenuTool("Recent");
            manager.Tools.Add(recent);
            var mru = new MRU(this.suffix);
            mru.Attach(recent);
            mru.MaxItems = 3;
            Assert.That(recent.SharedProps.Enabled, Is.False, "an empty list leaves the menu disabled");

            // b is inserted twice: the repeat moves it to the front instead of adding a copy. With
            // MaxItems at 3, a drops out, leaving d, b, c.
            foreach (string file in new[] { "/p/a.aml", "/p/b.aml", "/p/c.aml", "/p/b.aml", "/p/d.aml" })
            {
                mru.Insert(file);
            }

            Assert.That(Captions(recent), Is.EqualTo(new[] { "/p/d.aml", "/p/b.aml", "/p/c.aml" }));
            Assert.That(recent.SharedProps.Enabled, Is.True);
            Assert.That(recent.Tools.All(t => t.SharedProps.Category == "MRU"));
            // Counting by category across the whole manager shows that rebuilding the menu removes
            // the previous tools, leaving no stray entries.
            Assert.That(manager.Tools.Count(t => t.SharedProps.Category == "MRU"), Is.EqualTo(3), "tools of the old list are removed");

            var again = new MRU(this.suffix);
            again.Load();
            Assert.That(again.Items, Is.EqualTo(new[] { "/p/d.aml", "/p/b.aml", "/p/c.aml" }));
            Assert.That(again.MaxItems, Is.EqualTo(3));
        }
    }
}
