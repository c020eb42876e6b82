/*
 * Plays one level through, then checks the museum. It boots the data managers and picks
 * Chapters[2].Levels[0] with the hint on. It then builds the level scene and hooks logging
 * callbacks on GameManager before running frames. Each plug is tapped by sending OnMouseDown, and
 * game over records the clear and saves. It then grants the Shield, reloads as the Museum scene
 * and logs which items show.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays a level with a hint to a win, then shows its award in the museum.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Boot();

        LevelConfig config = LevelSetting.Instance.Chapters[2].Levels[0];
        GameManager.IsShowHint = true;
        GameManager.SetConfigToLoadScene(config);
        GameManager game = Scenes.BuildLevel();
        LevelDataManager.Instance.AddPlayTimes(config.Level);
        game.OnHintStart = () => Debug.Log("OnHintStart");
        game.OnHintOver = () => Debug.Log("OnHintOver");
        game.OnPlugMove = () => Debug.Log("OnPlugMove: " + game.GetPlugSequence());
        game.OnLevelFinish = () => Debug.Log("OnLevelFinish");
        game.OnGameOver = win =>
        {
            Debug.Log("OnGameOver: " + (win ? "won" : "lost"));
            LevelDataManager.Instance.SetLevelClear(config.Level);
            LevelDataManager.Instance.Save();
        };

        Scenes.Run(6);
        Debug.Log("Player at " + PlayerController.Instance.transform.position + ", camera at " + Camera.main.transform.position);
        foreach (GameObject plug in GameObject.FindGameObjectsWithTag("Plug"))
        {
            Debug.Log("Tap " + plug.name);
            // Run(1) gives ten 0.1 s frames, so each 0.5 s pull (five frames) ends before the next
            // tap; a tap during another pull is dropped by PlugUnitBase's shared lock.
            plug.SendMessage("OnMouseDown");
            Scenes.Run(1);
            // Plugs come back in creation order, Plug0 to Plug3; Plug0 and Plug1 hold the first
            // root's character, so after Plug1 that root is unlocked and eight more seconds run.
            if (plug.name == "Plug1")
            {
                Scenes.Run(8);
                Debug.Log("Player at " + PlayerController.Instance.transform.position + ", camera at " + Camera.main.transform.position);
            }
        }
        Scenes.Run(8);
        Debug.Log("Plug sequence: " + game.GetPlugSequence());
        Debug.Log("Level " + config.Level + ": played " + LevelDataManager.Instance.GetTotalTimes(config.Level)
            + ", first clear after " + LevelDataManager.Instance.GetFirstClearTimes(config.Level) + " play(s)");

        MuseumDataManager.Instance.AddItem("Shield");
        MuseumSceneManager.SetMuseumAward(null, null, "Shield");
        // The load destroys every object, boot managers included, so BuildMuseum must follow it.
        SceneManager.LoadScene("Museum");
        MuseumSceneManager museum = Scenes.BuildMuseum();
        Debug.Log("Museum camera at " + Camera.main.transform.position);
        Scenes.Run(1.5f);
        foreach (MuseumItemUnit unit in museum.Units)
        {
            Debug.Log("Museum item " + unit.m_Config.Key + (unit.gameObject.activeSelf ? ": shown" : ": hidden"));
        }
    }
}
