/*
 * Screen ids for communication screens such as circulars, queries, assignments, blogs, news,
 * discussions, polls, behaviour, tasks, results and planners, held in one nested enum.
 */
namespace LordeFen.Core.Framework.BaseFrameworkBE
{
    public static class CommunicationScreenId
    {
        public enum Communication
        {
            //Communication
            QueryCategoryMaster = 20083,
            /// <summary>
            /// The list, entry and view screens of one feature do not have consecutive ids: the
            /// circular list, entry and view are 20085, 20086 and 20091, so one id cannot be
            /// computed from another.
            /// </summary>
            CircularList = 20085,
            Circular = 20086,
            QueryList = 20088,
            NewQuery = 20089,
            CircularView = 20091,
            AssignmentList = 20093,
            Assignment = 20094,
            AssignmentView = 20095,
            ViewQuery = 20097,
            BlogList = 20099,
            NewBlog = 20100,
            BlogView = 20101,
            MyBlog = 20102,
            BlogActivities = 20103,
            NewsList = 20104,
            News = 20105,
            NewsView = 20106,
            QueryQueue = 20107,
            DiscussionList = 20109,
            Discussion = 20110,
            DiscussionView = 20111,
            DiscussionGroup = 20112,
            DiscussionActivities = 20113,
            GroupMembers = 20114,
            PollList = 20115,
            Poll = 20116,
            PollView = 20117,
            PollVote = 20118,
            BehaviourTypeMaster = 20125,
            Behaviour = 20126,
            BehaviourList = 20130,
            AssignTask = 20171,
            ViewTask = 20172,
            UploadResult = 20179,
            StudentViewResult = 20180,
            EmployeeViewResult = 20181,

            /// <summary>
            /// Ids from here on leave the 20083 to 20181 run: MyPoll is 20204 and TicketMaster is
            /// 20657.
            /// </summary>
            UploadBookLog = 20182,
            MyPoll = 20204,
            PlannerType = 20426,
            ActivityPlanner = 20428,
            ActivityPlannerCalender = 20444,
            FormsMaster= 20492,
            TicketMaster =20657
            
        }




    }
}
