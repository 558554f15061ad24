using System;
using System.Diagnostics;
using TaleWorlds.MountAndBlade;

namespace ExpandCombatUI
{
    /// <summary>
    /// Fills the FPS line from the mission's frame times. Once a second it shows the frames per
    /// second measured over that second and, with IsDisplayComputerInfo, this computer's processor
    /// count, operating system and process memory. The settings are read at each refresh.
    /// </summary>
    internal class FpsDisplayLogic : MissionLogic
    {
        public FpsDisplayVM fvm;
        private int frameCount;
        private float frameTime;

        public override void AfterStart()
        {
            fvm = new FpsDisplayVM();
        }

        public override void OnMissionTick(float dt)
        {
            try
            {
                frameCount++;
                frameTime += dt;
                if (frameTime >= 1f)
                {
                    string text = "";
                    if (MCMSettings.Instance.IsDisplayFps)
                    {
                        text = "FPS: " + Math.Round(frameCount / frameTime).ToString();
                        if (MCMSettings.Instance.IsDisplayComputerInfo)
                        {
                            text += "  " + Environment.ProcessorCount.ToString() + " CPU  " + Environment.OSVersion.ToString()
                                + "  " + (Process.GetCurrentProcess().WorkingSet64 / (1024 * 1024)).ToString() + " MB";
                        }
                    }
                    fvm.FpsText = text;
                    frameCount = 0;
                    frameTime = 0;
                }
            }
            catch (Exception ex)
            {
                SubModule.LogError(ex, typeof(FpsDisplayLogic));
            }
            base.OnMissionTick(dt);
        }
    }
}
