/*
 * Tracks one AgentStatusVM per registered agent and places each one over its agent on screen every
 * tick. A dictionary gives the event handlers lookup by Agent, and an MBBindingList holds the same
 * items for the UI's AgentStatus binding. AddAgentToMap adds entries to both, and
 * RefreshAgentStatus removes them from both. Each Tick first handles the hide hotkey, then
 * refreshes visibility, distance and screen position, and last drops entries whose agent has no
 * health left.
 */
using System.Collections.Generic;
using System.Linq;
using MCM.Abstractions.Base.Global;
using TaleWorlds.Engine;
using TaleWorlds.InputSystem;
using TaleWorlds.Library;
using TaleWorlds.MountAndBlade;
using TaleWorlds.ScreenSystem;

namespace ExpandCombatUI
{
    public class UnitStatusVM : ViewModel
    {
        private Dictionary<Agent, AgentStatusVM> _agentStatusMap;
        private MBBindingList<AgentStatusVM> _agentStatusList;
        private Camera _camera;
        /// <summary>
        /// Hotkey toggle state; while it is true every entry is hidden, whatever its distance or
        /// visibility.
        /// </summary>
        bool _keyToggledHide = false;
        public UnitStatusVM(Camera camera)
        {
            this._camera = camera;
            this._agentStatusMap = new Dictionary<Agent, AgentStatusVM>();
            this._agentStatusList = new MBBindingList<AgentStatusVM>();
        }



        public void Tick(float dt)
        {
            // The H key toggles only when the MCM option is on, and it acts on release, so holding
            // the key flips the state once.
            if(GlobalSettings<MCMSettings>.Instance.IsHotkeyToggleDisplay 
                && (ScreenManager.FocusedLayer.Input.IsKeyReleased(InputKey.H)))
            {
                _keyToggledHide = !_keyToggledHide;
            }
            RefreshAgentStatus(dt);
        }

        public void OnAgentHit(Agent agent)
        {
            // A hit on a mount updates its rider's entry. A riderless mount gives null and is
            // ignored.
            Agent target = agent.IsMount ? agent.RiderAgent : agent;
            if (target != null)
            {
                if (_agentStatusMap.ContainsKey(target))
                {
                    _agentStatusMap[target].OnAgentHit();
                }
            }
        }

        public void OnAgentMount(Agent agent)
        {
            if (_agentStatusMap.ContainsKey(agent))
            {
                _agentStatusMap[agent].HasMount = true;
            }
        }

        public void OnAgentDismount(Agent agent)
        {
            if (_agentStatusMap.ContainsKey(agent))
            {
                _agentStatusMap[agent].HasMount = false;
            }
        }

        public void OnAgentRemoved(Agent agent)
        {
            if (_agentStatusMap.ContainsKey(agent))
            {
                _agentStatusMap[agent].OnAgentRemoved();
            }
        }

        public void AddAgentToMap(Agent agent)
        {
            // Duplicates are ignored, so the map and the list each hold one entry per agent.
            if (!_agentStatusMap.ContainsKey(agent))
            {
                AgentStatusVM agentStatusVM = new AgentStatusVM(in agent);
                _agentStatusMap.Add(agent, agentStatusVM);
                _agentStatusList.Add(agentStatusVM);
            }

        }

        public override void OnFinalize()
        {
            // Finalizes every entry through a copy of the map, then drops the map and the camera.
            // Methods called afterward would find the map null.
            _agentStatusMap.ToList().ForEach(entry => entry.Value.OnFinalize());
            _agentStatusMap = null;
            _camera = null;
            base.OnFinalize();
        }

        private void RefreshAgentStatus(float dt)
        {
            // Iterates over a copy so the second loop can remove entries from _agentStatusMap
            // without changing the collection being enumerated.
            Dictionary<Agent, AgentStatusVM> statusMapCopy = new Dictionary<Agent, AgentStatusVM>(_agentStatusMap);
            foreach (KeyValuePair<Agent, AgentStatusVM> statusMapPair in statusMapCopy)
            {
                Agent key = statusMapPair.Key;
                AgentStatusVM value = statusMapPair.Value;
                // The checks run in order. A disabled entry, or the hotkey hide, hides the bar
                // without marking it for removal. Zero or negative health hides it and marks it
                // for removal in the loop below.
                if (!value.IsEnabled || _keyToggledHide)
                {
                    value.IsHidden = true;
                    continue;
                }
                else if (key.Health <= 0)
                {
                    value.IsHidden = true;
                    value._isRemoved = true;
                    continue;
                }
                
                // The agent the player controls gets no bar over itself.
                if (key.IsMainAgent && key.IsPlayerControlled)
                {
                    value.IsHidden = true;
                }
                else
                {
                    Vec3 position = value._agent.Position;
                    value.Distance = position.Distance(_camera.Position);
                    // Beyond the configured HealthBarsDistance the entry is hidden, and its screen
                    // position update and tick are skipped.
                    if(value.Distance > GlobalSettings<MCMSettings>.Instance.HealthBarsDistance)
                    {
                        value.IsHidden = true;
                        continue;
                    }

                    // Raises the anchor above the agent's position: at z 10 it becomes 12.2 on
                    // foot or 13.2 when mounted.
                    position.z += key.HasMount ? 3.2f : 2.2f;
                    float screenXPosition = 0, screenYPosition = 0, w = 0;
                    MBWindowManager.WorldToScreen(_camera, position, ref screenXPosition, ref screenYPosition, ref w);
                    // Only a non-negative w from WorldToScreen shows the bar. Otherwise it stays
                    // hidden and keeps its last screen position.
                    if (w >= 0f)
                    {
                        value.IsHidden = false;
                        value.ScreenXPosition = screenXPosition;
                        value.ScreenYPosition = screenYPosition;
                        value.tick(dt);
                        continue;

                    }

                    value.IsHidden = true;
                }

            }
            foreach (KeyValuePair<Agent, AgentStatusVM> statusPair in statusMapCopy)
            {
                // Entries marked in the first loop are hidden, disabled and removed from both the
                // map and the list, which drops them from the bound UI.
                if (statusPair.Value._isRemoved)
                {
                    Agent agent = statusPair.Key;
                    _agentStatusMap[agent].IsHidden = true;
                    _agentStatusMap[agent].IsEnabled = false;
                    _agentStatusMap[agent] = null;
                    _agentStatusMap.Remove(agent);
                    _agentStatusList.Remove(statusPair.Value);
                }
            }
        }

        [DataSourceProperty]
        public MBBindingList<AgentStatusVM> AgentStatus
        {
            get
            {
                return _agentStatusList;
            }
        }

    }
}
