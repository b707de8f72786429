using System;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    /// <summary>
    /// WorkSpace Info
    /// </summary>
    public class WorkSpaceInfo
    {
        /// <summary>
        /// Guid - WorkspaceID
        /// </summary>
        public Guid Id { get; private set; }
        /// <summary>
        /// Type Of Workspace
        /// </summary>   
        public WorkSpaceType Type { get; set; }
        /// <summary>
        /// Status Of Workspace [ Focus / UnFocus ]
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Constructor Info Of WorkSpace
        /// </summary>
        public WorkSpaceInfo(Guid id, WorkSpaceType type, bool isActive)
        {
            this.Id = id;
            this.Type = type;
            this.IsActive = isActive;
        }        

        

    }

}
