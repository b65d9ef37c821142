// BattleAutoOrderController.cs imports Battle.UI, a namespace that holds none of the types the
// scripts use: it is declared empty so that the `using` line resolves.
namespace Battle.UI
{
}
