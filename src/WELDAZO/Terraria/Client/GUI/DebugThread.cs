/*
 * On each click, writes one line of diagnostics into a Text. The line holds the mesh pool size
 * report, the queued task counts for the low, high and main-thread priorities, a number derived
 * from the world seed, and the hostile and passive entity totals.
 */
namespace WELDAZO.Terraria.Client.GUI
{
    using ServiceLocator;
    using global::Terraria.ThreadPool;
    using UnityEngine;
    using UnityEngine.UI;
    using ThreadPool = global::Utilities.ThreadPool;

    public class DebugThread : DebugPanel
    {
        [SerializeField] private Button _button;
        [SerializeField] private Text _text;

        private void Start()
        {
            _button.onClick.AddListener(() =>
            {
                var size = Main.Instance.PoolManager.ShowSize("Mesh", Main.Instance.PoolManager.MeshDatas);
                int low = ThreadProcessor.Instance.GetTaskCount(ThreadPool.Priority.Low);
                int high = ThreadProcessor.Instance.GetTaskCount(ThreadPool.Priority.High);
                int main = ThreadProcessor.Instance.GetTaskCount(ThreadPool.Priority.MainThread);
                int id = PathHelper.GetRndBasedOnSeed(Main.Instance.World.WorldData.RandomSeed);
                // The false argument gives the count labelled Hostile and true gives Passive.
                int hostile = Main.Instance.World.GetTotalEntities(false);
                int passive = Main.Instance.World.GetTotalEntities(true);
                _text.text = $"{size}; Low {low}, High {high}, Main {main}, Id: {id}, Hostile: {hostile}, Passive: {passive}";
            });
        }
    }
}
