using UnityEngine;
using Xunit;

public class SmokeTests : Scene
{
	[Fact]
	public void Builds() { Frames(1); Assert.Equal(0.1f, Time.time, 3); }
}
