/*
 * Keeps one process-wide list of registered workspaces and tracks which one is active. Register
 * makes each new entry the active one, and SetActive picks an entry by id. Remove calls
 * CODHelper.ShutdownCod when it drops the active entry, and again when the list becomes empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DraroDex.Plugins.Logic.Common.Common.Utitlity
{
    public static class WorkSpaceManager
    {
        /// <summary>
        /// Duplicate ids are allowed, and SetInactive and Remove act only on the first match.
        /// </summary>
        private static readonly List<WorkSpaceInfo> _workspaces = new List<WorkSpaceInfo>();

        public static WorkSpaceInfo Register(Guid id, WorkSpaceType type)
        {
            var workspaceInfo = new WorkSpaceInfo(id, type, true);
            // Deactivate all other workspaces
            foreach (var ws in _workspaces)
            {
                ws.IsActive = false;
            }
            _workspaces.Add(workspaceInfo);
            return workspaceInfo;
        }

        public static void SetActive(Guid id)
        {
            foreach (var ws in _workspaces)
            {
                // An unknown id leaves no workspace active.
                ws.IsActive = ws.Id == id;
            }
        }

        public static void SetInactive(Guid id)
        {
            var ws = _workspaces.FirstOrDefault(x => x.Id == id);
            if (ws != null)
            {
                ws.IsActive = false;
            }
        }

        public static WorkSpaceInfo GetActive()
        {
            // Returns null when no workspace is active.
            return _workspaces.FirstOrDefault(x => x.IsActive);
        }

        public static void Remove(Guid id)
        {
            var ws = _workspaces.FirstOrDefault(x => x.Id == id);
            if (ws != null)
            {
                _workspaces.Remove(ws);
                if (ws.IsActive)
                {
                    CODHelper.ShutdownCod();
                }

                if (_workspaces.Count == 0)
                {
                    CODHelper.ShutdownCod();
                }
            }
        }

        public static IEnumerable<WorkSpaceInfo> GetAll()
        {
            // Returns the live list itself, so callers see later changes.
            return _workspaces;
        }
    }
}
