using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("Program.Tests.ByName", "Program.Tests")]
[assembly: TestCaseOrderer("Program.Tests.ByName", "Program.Tests")]

namespace Program.Tests
{
	// Runs the test classes and their tests in name order, so that a run goes the same way from any folder.
	public class ByName : ITestCollectionOrderer, ITestCaseOrderer
	{
		public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
		{
			return collections.OrderBy(c => c.DisplayName, System.StringComparer.Ordinal);
		}

		public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> cases) where T : ITestCase
		{
			return cases.OrderBy(c => c.DisplayName, System.StringComparer.Ordinal);
		}
	}
}
