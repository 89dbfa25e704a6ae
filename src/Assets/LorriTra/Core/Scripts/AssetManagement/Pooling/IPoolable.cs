/*
 * Pooled objects expose a settable asset ID, a poolable flag and hooks for entering and leaving
 * the pool.
 */
namespace Assets.LorriTra.Core.Scripts.AssetManagement.Pooling
{
    public interface IPoolable
    {
        string AssetID { get; set; }

        bool IsPoolable { get; }

        void OnPoolExit();

        void OnPoolEnter();
    }
}
