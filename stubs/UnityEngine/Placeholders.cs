// Stand-in for the Unity engine: namespaces the code names only in `using` lines, one placeholder type each.
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}

namespace UnityEngine.Assertions
{
	public class AssertionException : System.Exception
	{
	}
}

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}
}
