/*
 * Acts as an intermediate loading scene: on start it hides any open popup, and on its first frame
 * it frees memory and then loads the scene named by the helper's KEY_CURRENT_SCENE.
 */
using System.Collections;
using UnityEngine;

namespace EldaDor.UI
{
    public class DummyLoader : MonoBehaviour
    {
        private bool isLoading = false;

        // Use this for initialization
        void Start()
        {
            if (PopUpController.GetInstance() != null)
            {
                PopUpController.GetInstance().HidePopup();
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (!isLoading)
            {
                // The flag is set before the coroutine starts, so later frames never start a
                // second load.
                isLoading = true;
                string levelName = SnowboardMenuHelper.Instance.KEY_CURRENT_SCENE;

                StartCoroutine(LoadLevelByName(levelName));
            }
        }

        public IEnumerator LoadLevelByName(string levelName)
        {
            // Clean up memory before loading the level.
            System.GC.Collect();
            // Waits for unused assets to unload, enables multitouch, then waits one more frame
            // before the synchronous level load.
            yield return Resources.UnloadUnusedAssets();
            UIManager.isMultitouchEnabled = true;
            yield return null;
            Application.LoadLevel(levelName);
        }
    }
}
