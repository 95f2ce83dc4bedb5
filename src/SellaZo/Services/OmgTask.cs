/*
 * A quest task as the quest service runs it: the task's row, its quest and the player's progress
 * record. The task is done when its record is finished; it needs VariableN fulfilments.
 */
using SellaZo.Models.DB;

namespace SellaZo.Services
{
    public class OmgTask
    {
        public OmgTask(Task taskInfo, Quest questInfo, UserTask userTask)
        {
            TaskInfo = taskInfo;
            QuestInfo = questInfo;
            UserTask = userTask;
        }

        public Task TaskInfo { get; private set; }
        public Quest QuestInfo { get; private set; }
        public UserTask UserTask { get; private set; }

        public string TaskType { get { return TaskInfo.TaskType; } }
        public int VariableC { get { return TaskInfo.VariableC; } }
        public int VariableD { get { return TaskInfo.VariableD; } }
        public int VariableX { get { return TaskInfo.VariableX; } }
        public int VariableY { get { return TaskInfo.VariableY; } }
        public string VariableYString { get { return TaskInfo.VariableYString ?? string.Empty; } }
        public string VariableS { get { return TaskInfo.VariableS; } }
        public int VariableN { get { return TaskInfo.VariableN; } }
        public int VariableZ { get { return TaskInfo.VariableZ; } }

        public int PrereqTaskId { get { return TaskInfo.PrereqTaskId; } }
        public bool HavePrereqTask { get { return TaskInfo.PrereqTaskId > 0; } }

        public int SkipGems { get { return TaskInfo.SkipCostGem; } }
        public bool CanSkipByGems { get { return TaskInfo.SkipCostGem > 0; } }

        public int GetTaskId()
        {
            return TaskInfo.TaskId;
        }

        public int GetRequireCount()
        {
            return TaskInfo.VariableN;
        }

        /// <summary>Fulfilments so far, at most the required count.</summary>
        public int GetFulFill()
        {
            int required = GetRequireCount();
            return UserTask.FulfillCount > required ? required : UserTask.FulfillCount;
        }

        public bool IsTaskFinish()
        {
            return UserTask.State == UserTask.Finished;
        }
    }
}
