using NUnit.Framework;

namespace INControl.Tests.Utils
{
    [TestFixture]
    public class AmThreadTests
    {
        [Test]
        public void Placeholder() { Assert.Pass(); }
    }
}
