using System;
using Galmelio.Run;
using Galmelio.Play.Rpg.Window;
using Galmelio.Play.Rpg.Game;
using System.Collections.Generic;

namespace Galmelio.Play.Rpg.Game
{
    public class GameTemp
    {
        private const int COMBO_NB = 19;
        public List<Surprise> BadSurprises; 
        public int BattleMaxPoint;
        public int AwardNb;
	    public string[] PowerNames, PowerDesc, PowerDescTrash;
	
        public bool IsReadyToSave;
        
        public int Timer;
        public int PlayTime;

        // [GamePlayer]	Multi Player - Chosen player

        public GamePlayer ChosenPlayer;

        // [GameMode]	current game mode

        public GameMode GameMode;

        // [AudioFile]	Map Music that continued playing at the end of the battle.

        public AudioFile MapMusicLoop;

        // [WindowMessage]	[WindowMessage]	Message window
        public WindowMessage MessageWindow;
        // [String]	[WindowText]	Message text
        public string MessageText;
        // [Int]	[WindowChoice]	Choice: start position
        public int ChoiceStart;
        // [Int]	[WindowChoice]	Choice: max count
        public int ChoiceMax;
        // [Int]	[WindowChoice]	Choice: cancellation process
        public int ChoiceCancelType;
        // [Int]	[WindowChoice]	Choice: current indent level
        public int ChoiceProcCurrentIndent;
        // [Int]	[WindowNumber]	Input Number: start position (digit position)
        public int NumInputStart;
        // [Int]	[WindowNumber]	Input Number: variable ID
        public int NumInputVariableId;
        // [Int]	[WindowNumber]	Input Number: max digits
        public int NumInputDigitsMax;
        // [Bool]	Message window is showing

        public bool IsMessageWindowShowing;
        // [Int]	ID of event calling common event (0 means none)

        public int CommonEventId;
        // [Bool]	Pausing flag

        public bool IsGamePausing;
        // [Bool]	Player transfer reservation flag

        public bool IsTransferringPlayer;
        // [Bool]	Transition processing flag

        public bool IsProcessingTransition;
        // [String]	Transition name (blank if nothing)

        public string TransitionName;
        // [Bool]	Game over flag

        public bool IsGameover;

        // [Int]	Last selected slot (manual save)
        public int LastFileIndex;
        public int MessageWindowEventID;

        // Constructor
        public GameTemp()
        {
            BadSurprises = new List<Surprise>();
            BadSurprises.Add(Surprise.Mummy);
            BadSurprises.Add(Surprise.NewLine);
            BadSurprises.Add(Surprise.Stone);
            BadSurprises.Add(Surprise.Swap);
            BadSurprises.Add(Surprise.Dizzy);

            AwardNb = COMBO_NB;
            PowerNames = new string[] {
                    "Empty",        //0
                    "Bomb",            //1
                    "Mummy",        //2
                    "Fireball",        //3
                    "Ice",            //4
                    "Lightning", //5
                    "NewLine",        //6
                    "Pause",        //7
                    "Dizzy",        //8
                    "Speed",        //9
                    "Star",            //10
                    "Swap",            //11
                    "Multiplicator",//12
                    "Red",           //13
                    "Green",         //14
                    "Blue",            //15
                    "Yellow",        //16
                    "AirStrike",     //17
                    "Bullet",         //18
                    "+50",             //19
                    "Stone"         //20
            };

            PowerDesc = new string[] {
                    "No Power",
                    "Pop what's around you",
                    "Locks a row",
                    "Burn what's ahead of you",
                    "Pop what's beneath you",
                    "Pop a row and a column",
                    "Drop a Balloon Line",
                    "Pause Balloons",
                    "Stunned",
                    "Go faster",
                    "Pop anything you touch",
                    "Swap movements",
                    "Multiply your points",
                    "Create a Red balloon",
                    "Create a Green balloon",
                    "Create a Blue balloon",
                    "Create a Yellow balloon",
                    "Drop Rockets",
                    "Shoot a Bullet",
                    "Add 50 points",
                    "Drop a stone"
            };
            PowerDescTrash = new string[] {
                    "No Power",
                    "Pop what's around you",
                    "Locks a row",
                    "Burn what's ahead of you",
                    "Pop what's beneath you",
                    "Pop a row and a column",
                    "Drop a Zombie Line",
                    "Pause Zombies",
                    "Stunned",
                    "Go faster",
                    "Pop anything you touch",
                    "Swap movements",
                    "Multiply your points",
                    "Create a Red Zombie",
                    "Create a Green Zombie",
                    "Create a Purple Zombie",
                    "Create a Orange Zombie",
                    "Drop Rockets",
                    "Shoot a Bullet",
                    "Add 50 points",
                    "Drop a stone"
            };
            TransitionName = "";
            LastFileIndex = 1;
        }
    }
}
