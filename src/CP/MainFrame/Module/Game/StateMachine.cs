/*
 * Tracks one game's lifecycle state and allows a change only along a fixed table of permitted
 * transitions, with every read and change of the current state done under a single lock. Refused
 * changes are logged with the game name set by SetCurrentGameName and reported to the caller as
 * false.
 */
using CP.MainFrame.Module.Game.Model;
using ZenterixFX.Log;
using System.Collections.Generic;
using System.Linq;

namespace CP.MainFrame.Module.Game
{
    internal class StateMachine
    {
        readonly object _stateLock = new object();
        GameState _state;
        
        /// <summary>
        /// Maps each state to the states it may move to; filled once in the constructor and only
        /// read afterwards.
        /// </summary>
        private readonly Dictionary<GameState, List<GameState>> _gameStateSwitchRule = new Dictionary<GameState, List<GameState>>();
        private string _sGameName = "";

        /// <summary>
        /// Every path ends through Stopping to Stopped and back to Ready, and Running can only go
        /// to Disconnected, so stopping a running game passes through Disconnected first. Each
        /// from-state appears once, since Dictionary.Add throws on a duplicate key.
        /// </summary>
        internal StateMachine()
        {
            _addStateRule(GameState.Ready, new List<GameState> { GameState.Starting, GameState.Queueing });
            _addStateRule(GameState.Queueing, new List<GameState> { GameState.Starting, GameState.Stopping });
            _addStateRule(GameState.Starting, new List<GameState> { GameState.Started, GameState.Stopping });
            _addStateRule(GameState.Started, new List<GameState> { GameState.Connecting, GameState.Stopping });
            _addStateRule(GameState.Connecting, new List<GameState> { GameState.Connected, GameState.Stopping });
            _addStateRule(GameState.Connected, new List<GameState> { GameState.Running, GameState.Stopping });
            _addStateRule(GameState.Running, GameState.Disconnected);
            _addStateRule(GameState.Disconnected, new List<GameState> { GameState.Reconnecting, GameState.Stopping });
            _addStateRule(GameState.Stopping, GameState.Stopped);
            _addStateRule(GameState.Stopped, GameState.Ready);
            _addStateRule(GameState.Reconnecting, new List<GameState> { GameState.Reconnected, GameState.Stopping });
            _addStateRule(GameState.Reconnected, new List<GameState> { GameState.Running, GameState.Stopping });
        }

        internal void SetCurrentGameName(string sGameName)
        {
            _sGameName = sGameName;
        }
        // 游戏状态切换规则, fromState是当前状态，toStates为允许切换到的目的状态
        private void _addStateRule(GameState fromState, GameState toState)
        {
            _addStateRule(fromState, new List<GameState> { toState });
        }

        private void _addStateRule(GameState fromState, List<GameState> toStates)
        {
            _gameStateSwitchRule.Add(fromState,  toStates);
        }

        public bool IsCurrentState(GameState state)
        {
            GameState current;
            lock(_stateLock)
            {
                current = _state;
            }
            return current == state;
        }

        /// <summary>
        /// Example: in Queueing, SwitchState(Running) is refused and logged because only Starting
        /// and Stopping follow Queueing, while SwitchState(Starting) succeeds.
        /// </summary>
        public bool SwitchState(GameState newState)
        {
            // The check and the write are under one lock, so two callers cannot both pass the
            // check against the same state.
            lock (_stateLock)
            {
                if(!_canSwitchStateTo(newState))
                {
                    Logging.Impl.Error($"[{_sGameName}] Switch from [{_state}] to [{newState}] NOT Allowed!");
                    return false;
                }

                GameState lastState = _state;
                _state = newState;
                Logging.Impl.Info($"Switch [{_sGameName}] Game State from [{lastState}] to [{newState}].");
            }
            
            return true;
        }

        /// <summary>
        /// Called while SwitchState already holds _stateLock, which the same thread re-enters here.
        /// Switching to the current state counts as allowed, and a state with no table entry allows
        /// nothing else.
        /// </summary>
        private bool _canSwitchStateTo(GameState newState)
        {
            GameState state;
            lock(_stateLock)
            {
                state = _state;
            }
            if(state == newState)
            {
                return true;
            }
          
            if(!_gameStateSwitchRule.ContainsKey(state))
            {
                return false;
            }
            return _gameStateSwitchRule[state].Any(stateTarget =>stateTarget == newState);
        }
    }
}
