using System.Text.Json.Serialization;

#nullable enable annotations
namespace Syncfusion.Blazor.Schedule
{
    /// <summary>
    /// Specifies the type of user action that triggered the <see cref="SfSchedule{T}.OnActionComplete"/> event.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Raised when event is change.
        /// </summary>
        EventChange = 0,

        /// <summary>
        /// Raised when event is create.
        /// </summary>
        EventCreate = 1,

        /// <summary>
        /// Raised when event is remove.
        /// </summary>
        EventRemove = 2,

        /// <summary>  
        /// Raised when view is navigate.
        /// </summary>
        ViewNavigate = 3,

        /// <summary>
        /// Raised when date is navigate.
        /// </summary>
        DateNavigate = 4,

        /// <summary>
        /// Raised when user expand the resources.
        /// </summary>
        ResourceExpand = 5,

        /// <summary>
        /// Raised when user collapse the resources.
        /// </summary>
        ResourceCollapse = 6,

        /// <summary>
        /// Raised when resource data is changed
        /// </summary>
        ResourceChange = 7,
    };
}
