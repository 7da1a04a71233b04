using UnityEngine;

namespace MarsExtraction.Game.Multiplayer
{
    /// <summary>
    /// This class is a managed to manage the multiplayer Game States.
    /// </summary>
    public sealed class MultiplayerMode : MonoBehaviour
    {
        public const ushort MaxFrag = 100;
        public const ushort MaxGameTime = 60;
        public const ushort MinimumScreenInch = 7;

        /// <summary>
        /// References to each player.
        /// </summary>
        private Transform[] _players;
        /// <summary>
        /// Reference to the timecounter in the scene object.
        /// </summary>
        private TimeCounter _timeCounter;
        /// <summary>
        /// The number of frag to end the game.
        /// </summary>
        private ushort _fragLimit;
        /// <summary>
        /// The number of player in the game.
        /// </summary>
        private ushort _playerCount;
        /// <summary>
        /// Store the players frag.
        /// </summary>
        private ushort[] _frags;
        /// <summary>
        /// Store the player death.
        /// </summary>
        private ushort[] _deaths;
        /// <summary>
        /// The target position of the Audio Listener,
        /// will be move between the players.
        /// </summary>
        private Vector3 _audioPosition = Vector3.zero;
        /// <summary>
        /// The audio listener transform.
        /// </summary>
        private Transform _audioNode;
        /// <summary>
        /// Defines if the game is done.
        /// </summary>
        private bool _done;
        /// <summary>
        /// The current Game mode.
        /// </summary>
        private MultiplayerGameMode _gameMode;

        /// <summary>
        /// The type of gameMode (Deathmatch, Frag, Capture the flag).
        /// </summary>
        public MultiplayerGameMode Mode
        {
            get { return _gameMode; }
            private set { _gameMode = value; }
        }

        /// <summary>
        /// Called on gameobject destruction.
        /// </summary>
        void OnDestroy()
        {
            // FinishGame sets timeScale to 0; this restores normal speed once the mode is
            // destroyed.
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Update the Game Mode state.
        /// </summary>
        void Update()
        {
            // SetPlayers and SetGameMode must both run before the first Update.
            _audioPosition = Vector3.zero;

            for (int i = 0; i < _playerCount; i++)
            {
                // _done keeps FinishGame from repeating; a frag limit of 0 means no limit.
                if (!_done && _fragLimit > 0 && _frags[i] >= _fragLimit)
                    FinishGame();

                _audioPosition += _players[i].position;
            }

            // The listener sits at the average player position, e.g. x=0 and x=10 give x=5.
            _audioNode.position = _audioPosition / _playerCount;
        }

        /// <summary>
        /// Set the Game Players.
        /// </summary>
        /// <param name="players">A list of transform.</param>
        public void SetPlayers(Transform[] players)
        {
            _players = players;
            GameObject audioNode = new GameObject("AudioNode");
            audioNode.AddComponent(typeof(AudioListener));
            _audioNode = (Transform)audioNode.GetComponent(typeof(Transform));
        }

        /// <summary>
        /// Configure the game mode.
        /// </summary>
        /// <param name="time">The total GameTime, maybe 0 for infinite.</param>
        /// <param name="frags">The number of frag to kill.</param>
        /// <param name="playerCount">The number of player.</param>
        public void SetGameMode(MultiplayerGameMode mode, float time, ushort frags, ushort playerCount)
        {
            // The time is cut to a whole ushort. All TimeCounters get it, but only the first is
            // subscribed, so one timer ends the match.
            bool useTimeCounter = time > 0;
            TimeCounter[] tcs = FindObjectsOfType<TimeCounter>();

            for (int i = 0, c = tcs.Length; i < c; i++)
            {
                if (useTimeCounter)
                    tcs[i].SetTime((ushort)time, 0, 0);
                else
                    tcs[i].TimeAttackMode = false;

                if (i == 0 && useTimeCounter)
                {
                    _timeCounter = tcs[0];
                    tcs[i].TimerCompleted += OnTimerCompleted;
                }
            }

            _fragLimit = frags;
            _playerCount = playerCount;
            _frags = new ushort[playerCount];
            _deaths = new ushort[playerCount];
            _gameMode = mode;
        }

        /// <summary>
        /// Finish the game : 
        /// Lock the game and send a Finish game event. 
        /// </summary>
        public void FinishGame()
        {
            if (_done)
                return;

            _done = true;
            Time.timeScale = 0;

            ushort minScore = ushort.MaxValue;
            ushort bestPlayer = 0;
            ushort[] scores = new ushort[_playerCount];
            string[] names = new string[_playerCount];


            // With no frag limit, the top frag count becomes the limit, e.g. frags {4, 9} give 9.
            if (_fragLimit == 0)
            {
                for (ushort i = 0; i < _playerCount; i++)
                    _fragLimit = _frags[i] > _fragLimit ? _frags[i] : _fragLimit;
            }

            // Rank counts frags still short of the limit, and lower is better; ties go to the
            // lower index. E.g. limit 25 and frags {25, 18} give ranks {0, 7} and best player 0.
            for (ushort i = 0; i < _playerCount; i++)
            {
                names[i] = string.Format("Player {0}", i + 1);
                scores[i] = (ushort)(_fragLimit - _frags[i]);

                if (scores[i] < minScore)
                {
                    bestPlayer = i;
                    minScore = scores[i];
                }
            }

            // Frags and Deaths are the live arrays, not copies; GameTime is empty when no timer
            // was set.
            var msg = new MultiplayerDoneMessage()
            {
                BestPlayer = bestPlayer,
                Deaths = _deaths,
                GameMode = (ushort)_gameMode,
                Frags = _frags,
                GameTime = _timeCounter != null ? _timeCounter.GetTime() : string.Empty,
                Names = names,
                PlayerCount = _playerCount,
                Ranks = scores
            };

            Messenger.Notify("Multiplayer.GameDone", msg);
        }

        /// <summary>
        /// playerIndex must be below the count given to SetGameMode; the key holds the new count,
        /// e.g. "frag_3".
        /// </summary>
        public void AddFrag(int playerIndex)
        {
            _frags[playerIndex]++;
            Messenger.Notify("Multiplayer.UpdateStats", new IntegerMessage("frag_" + _frags[playerIndex], playerIndex));
        }

        public void AddDeath(int playerIndex)
        {
            _deaths[playerIndex]++;
            Messenger.Notify("Multiplayer.UpdateStats", new IntegerMessage("death_" + _deaths[playerIndex], playerIndex));
        }

        /// <summary>
        /// Raised when the timer is completed.
        /// </summary>
        /// <param name="sender">The TimeCounter object.</param>
        /// <param name="e">The event parameter.</param>
        void OnTimerCompleted(object sender, System.EventArgs e)
        {
            ((TimeCounter)sender).TimerCompleted -= OnTimerCompleted;
            // The handler is already detached, so later completions from this counter do not
            // arrive here.
            FinishGame();
        }
    }
}
