/*
 * Extends IPlayer with the local client's parts: HUD, camera, tutorial, quest journal, input
 * source and world map, plus SkipTutorial.
 */
using WELDAZO.Terraria.Input;
using WELDAZO.Terraria.Quests;
using WELDAZO.Terraria.Client;
using WELDAZO.Terraria.Client.GUI;
using WELDAZO.Terraria.Client.Tutorial;

namespace WELDAZO.Terraria.Entities
{
    public interface IPlayerClient : IPlayer
    {
        PlayerHud PlayerHud { get; }
        CameraController CameraController { get; }
        TutorialController TutorialController { get; }
        QuestJournal QuestJournal { get; }
        IInput Input { get; }
        WorldMap WorldMap { get; }
        void SkipTutorial();
    }
}
