/*
 * Twenty-four task field keys valued 0 to 23 consecutively in declaration order, each value
 * written out explicitly, so reordering members does not change their numbers.
 */
using System;

namespace WelriRen.Model
{
    public enum TaskNotificationPlaceholder
    {
        TaskName = 0, // 0
        Status = 1, // 1
        CreatedTime = 2, // 2
        TaskNumber = 3, // 3
        Priority = 4, // 4
        Deadline = 5, // 5
        ChangedTime = 6, // 6
        OrderNumber = 7, // 7
        OrderPosition = 8, // 8
        ReproductionDatabase = 9, // 9
        ReproductionComponent = 10, // 10
        DependsOn = 11, // 11
        Description = 12, // 12
        OperatingSystem = 13, // 13
        Creator = 14, // 14
        TaskGuid = 15, // 15
        Component = 16, // 16
        Version = 17, // 17
        ClosedWithVersion = 18, // 18
        Type = 19, // 19
        Supporter = 20, // 20
        Developer = 21, // 21
        Modifier = 22, // 22
        /// <summary>
        /// Continues the sequence at 23 and is the only member here without a trailing value
        /// comment.
        /// </summary>
        ModifiedDescription = 23,
    }
}
