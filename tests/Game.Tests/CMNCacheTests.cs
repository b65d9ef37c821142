using UnityEngine;
using Xunit;

public class CMNCacheTests : GameTest
{
	[Fact]
	public void GameObjectsAreCachedUnderTheirNameAndNullNamesAreIgnored()
	{
		CMNCache cache = new CMNCache();
		GameObject go = new GameObject("Panel");
		cache.Set(go);
		cache.Set(null, "ignored");

		Assert.Same(go, cache.Search("Panel"));
		Assert.Null(cache.Search(null));
		Assert.Single(cache.Hash());

		cache.Remove("Panel");
		Assert.Null(cache.Search("Panel"));
	}
}
