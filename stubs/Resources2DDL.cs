// Stands in for the Resources2DDL namespace: CharacterManager.cs imports it and uses nothing from it, so this marker only keeps the using compiling.
namespace Resources2DDL
{
	internal static class Marker
	{
	}
}
