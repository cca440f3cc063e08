/*
 * Authentication error codes numbered 1 to 19 and grouped by field: code, class, username,
 * password, first name, last name, local datetime, then player lookup.
 */
using ZALVIVIA.Networking;

namespace WELVIZA.Networking {
    public enum AuthenticateError {
        /// <summary>
        /// Numbering starts at 1, so a default of 0 names no error.
        /// </summary>
        code_required = 1,
        code_invalid = 2,
        class_not_exist = 3,
        username_required = 4,
        username_min_length = 5,
        username_max_length = 6,
        username_already_used = 7,
        password_required = 8,
        password_min_length = 9,
        password_max_length = 10,
        first_name_required = 11,
        first_name_min_length = 12,
        first_name_max_length = 13,
        last_name_required = 14,
        last_name_min_length = 15,
        last_name_max_length = 16,
        local_datetime_required = 17,
        local_datetime_invalid = 18,
        player_not_found = 19,
    }
}
