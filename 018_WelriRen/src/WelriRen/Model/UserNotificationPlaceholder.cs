using System;

namespace WelriRen.Model
{
    /// <summary>
    /// Values are placeholder indexes in user notification text; each number decides which slot a
    /// value fills, so a new one takes 8.
    /// </summary>
    public enum UserNotificationPlaceholder
    {
        /// <summary>
        /// Username
        /// </summary>
        Username = 0, // 0

        /// <summary>
        /// First name
        /// </summary>
        Name = 1, // 1

        /// <summary>
        /// Last name
        /// </summary>
        LastName = 2, // 2

        /// <summary>
        /// Email
        /// </summary>
        Email = 3, // 3

        /// <summary>
        /// Type
        /// </summary>
        Type = 4, // 4

        /// <summary>
        /// Customer
        /// </summary>
        Customer = 5, // 5

        /// <summary>
        /// Groups
        /// </summary>
        Groups = 6, // 6

        /// <summary>
        /// Password reset URL
        /// </summary>
        PasswordResetURL = 7, // 7
    }
}
