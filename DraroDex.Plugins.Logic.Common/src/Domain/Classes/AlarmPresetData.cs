/*
 * One named preset. It holds an ID, a name, a latest-condition flag, two include strings, a camera
 * selection list and one preset object per alarm kind. The constructor creates every preset object
 * and the camera list, so a new instance has no null preset or list members. Dispose disposes some
 * nested presets and every camera entry, then sets those members to null, so code that reads this
 * object after disposal must expect nulls.
 */
using System;
using System.Collections.Generic;

namespace DraroDex.Plugins.Logic.Common.Domain.Classes
{
    public class AlarmPresetData : IDisposable
    {
        public string PresetID { get; set; }
        public string PresetName { get; set; }
        public bool LatestSearchCondition { get; set; }

        public DatetimeAlarmItemPreset DateTimeAlarmPreset { get; set; }

        public AIVMDAlarmItemPreset AIVMDAlarmPreset { get; set; }

        public FaceAlarmItemPreset FaceAlarmPreset { get; set; }
        
        public PeopleAlarmItemPreset PeopleAlarmPreset { get; set; }

        public VehicleAlarmItemPreset VehicleAlarmPreset { get; set; }
        
        public SoundAlarmItemPreset SoundAlarmPreset { get; set; }

        public CustomAlarmItemPreset CustomAlarmPreset { get; set; }

        public List<CameraAlarmItemSelectPreset> CameraAlarmSelectPreset { get; set; }

        public AnomalyAlarmItemPreset AnomalyAlarmPreset { get; set; }

        /// <summary>
        /// Stored as strings; nothing in this class reads or checks their values.
        /// </summary>
        public string IncludeDatetime { get; set; }
        public string IncludeCamera { get; set; }

        public LPRAlarmItemPreset LPRAlarmPreset { get; set; }
        public OCRAlarmItemPreset OCRAlarmPreset { get; set; }
        public ContainerAlarmItemPreset ContainerAlarmPreset { get; set; }

        public OccupancyAlarmItemPreset OccupancyAlarmPreset { get; set; }

        public AIFreeTextAlarmItemPreset AIFreeTextAlarmPreset { get; set; }

        /// <summary>
        /// Creates each per-kind preset and an empty camera list. None of them depends on another,
        /// so the order of the assignments does not matter.
        /// </summary>
        public AlarmPresetData()
        {
            DateTimeAlarmPreset = new DatetimeAlarmItemPreset();
            AIVMDAlarmPreset = new AIVMDAlarmItemPreset();
            FaceAlarmPreset = new FaceAlarmItemPreset();
            PeopleAlarmPreset = new PeopleAlarmItemPreset();
            SoundAlarmPreset = new SoundAlarmItemPreset();
            CustomAlarmPreset = new CustomAlarmItemPreset();
            CameraAlarmSelectPreset = new List<CameraAlarmItemSelectPreset>();
            VehicleAlarmPreset = new VehicleAlarmItemPreset();
            AnomalyAlarmPreset = new AnomalyAlarmItemPreset();
            LPRAlarmPreset = new LPRAlarmItemPreset();
            OCRAlarmPreset = new OCRAlarmItemPreset();
            ContainerAlarmPreset = new ContainerAlarmItemPreset();
            OccupancyAlarmPreset = new OccupancyAlarmItemPreset();
            AIFreeTextAlarmPreset = new AIFreeTextAlarmItemPreset();
        }

        private bool _DisposedValue = false;

        /// <summary>
        /// Runs its body once. It disposes and nulls the date-time, AI VMD, face, people and sound
        /// presets, and clears the ID, name and include strings. The null checks let disposal
        /// proceed when a caller has already set a preset to null.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    PresetID = null;
                    PresetName = null;
                    if (DateTimeAlarmPreset != null)
                    {
                        DateTimeAlarmPreset.Dispose();
                        DateTimeAlarmPreset = null;
                    }
                    if (AIVMDAlarmPreset != null)
                    {
                        AIVMDAlarmPreset.Dispose();
                        AIVMDAlarmPreset = null;
                    }

                    if (FaceAlarmPreset != null)
                    {
                        FaceAlarmPreset.Dispose();
                        FaceAlarmPreset = null;
                    }

                    if (PeopleAlarmPreset != null)
                    {
                        PeopleAlarmPreset.Dispose();
                        PeopleAlarmPreset = null;
                    }

                    if (SoundAlarmPreset != null)
                    {
                        SoundAlarmPreset.Dispose();
                        SoundAlarmPreset = null;
                    }

                    if (CameraAlarmSelectPreset != null)
                    {
                        // Clear only removes the references, so each camera entry is disposed
                        // before it, which clears that entry's strings.
                        foreach (var cam in CameraAlarmSelectPreset) cam.Dispose();
                        CameraAlarmSelectPreset.Clear();
                        CameraAlarmSelectPreset = null;
                    }

                    IncludeCamera = null;
                    IncludeDatetime = null;
                }
                // Set inside the guard, so a repeat call skips all of the work above.
                _DisposedValue = true;
            }

        }

        /// <summary>
        /// After this call many members are null, so the instance should not be reused.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
