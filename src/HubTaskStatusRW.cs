using System;
using System.IO;
using System.Xml;
using Sage.Constants;

namespace Sage.Windows.Forms.Controls.HubControl
{
    /// <summary>
    /// Reads and writes the status file: an XML list of task IDs, each with the name of its
    /// saved HubTaskState.
    /// </summary>
    internal class HubTaskStatusRW
    {
        #region Data Members
        private const string _rootElement = "TaskStatus";
        private const string _taskElement = "Task";
        private const string _idAttribute = "ID";
        private const string _stateAttribute = "State";
        private string _sStatusFile;
        #endregion

        #region Constructor
        public HubTaskStatusRW(string sStatusFile)
        {
            _sStatusFile = sStatusFile;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gives the saved state of the task, or Unknown when none is saved or the file does not
        /// exist yet.
        /// </summary>
        public HubTaskState GetTaskStatus(string sTaskId)
        {
            XmlElement taskNode = FindTask(LoadStatusFile(), sTaskId);
            if (taskNode == null)
                return HubTaskState.Unknown;
            return (HubTaskState)Enum.Parse(typeof(HubTaskState), taskNode.GetAttribute(_stateAttribute));
        }

        /// <summary>
        /// Saves the state of the task, creating the file when it does not exist.
        /// </summary>
        public void SetTaskStatus(string sTaskId, HubTaskState eState)
        {
            XmlDocument statusDoc = LoadStatusFile();
            XmlElement taskNode = FindTask(statusDoc, sTaskId);
            if (taskNode == null)
            {
                taskNode = statusDoc.CreateElement(_taskElement);
                taskNode.SetAttribute(_idAttribute, sTaskId);
                statusDoc.DocumentElement.AppendChild(taskNode);
            }
            taskNode.SetAttribute(_stateAttribute, eState.ToString());
            statusDoc.Save(_sStatusFile);
        }
        #endregion

        #region Helper Methods
        private XmlDocument LoadStatusFile()
        {
            XmlDocument statusDoc = new XmlDocument();
            if (File.Exists(_sStatusFile))
                statusDoc.Load(_sStatusFile);
            else
                statusDoc.AppendChild(statusDoc.CreateElement(_rootElement));
            return statusDoc;
        }

        private static XmlElement FindTask(XmlDocument statusDoc, string sTaskId)
        {
            foreach (XmlElement taskNode in statusDoc.DocumentElement.GetElementsByTagName(_taskElement))
            {
                if (taskNode.GetAttribute(_idAttribute) == sTaskId)
                    return taskNode;
            }
            return null;
        }
        #endregion
    }
}
