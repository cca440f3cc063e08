/*
 * Turns an AuthenticateError value into the Russian text shown to the player, writing the length
 * limits into the too-short and too-long messages. LoginPasswordAuthenticationView calls ToText to
 * fill the error label under the field concerned and to build its log line for codes it does not
 * handle.
 */
using WELVIZA.Networking;

namespace WELVIZA
{
	public static class AuthenticateErrorExtensions
	{
		/// <summary>
		/// These limits are used only to build the message text below. Nothing here enforces them,
		/// so they must match the limits the server applies.
		/// </summary>
		private const int LOGIN_MIN = 3;
		private const int LOGIN_MAX = 255;
		private const int PASSWORD_MIN = 5;
		private const int PASSWORD_MAX = 255;
		private const int FIRST_NAME_MIN = 2;
		private const int FIRST_NAME_MAX = 255;
		private const int SECOND_NAME_MIN = 2;
		private const int SECOND_NAME_MAX = 255;

		/// <summary>
		/// Each case returns a fixed or interpolated string. For example, password_min_length gives
		/// the short-password message with PASSWORD_MIN, 5, inserted.
		/// </summary>
		public static string ToText(this AuthenticateError error)
		{
			switch (error)
			{
				case AuthenticateError.code_required: 
					return "Не введен код класса.";
				case AuthenticateError.code_invalid: 
					return "Неверный код класса.";
				case AuthenticateError.class_not_exist:
					return "Несушествующий код класса";
				case AuthenticateError.username_required: 
					return "Не введен логин.";
				case AuthenticateError.username_min_length: 
					return $"Слишком короткий логин. Мин. {LOGIN_MIN} символов.";
				case AuthenticateError.username_max_length: 
					return $"Слишком длинный логин. Макс. {LOGIN_MAX} символов.";
				case AuthenticateError.username_already_used: 
					return "Логин уже используется.";
				case AuthenticateError.password_required: 
					return "Не введен пароль.";
				case AuthenticateError.password_min_length: 
					return $"Слишком короткий пароль. Мин. {PASSWORD_MIN} символов.";
				case AuthenticateError.password_max_length: 
					return $"Слишком длинный пароль. Макс. {PASSWORD_MAX} символов.";
				case AuthenticateError.first_name_required: 
					return "Не заполненно поле Имя.";
				case AuthenticateError.first_name_min_length: 
					return $"Слишком короткое Имя. Мин. {FIRST_NAME_MIN} символов.";
				case AuthenticateError.first_name_max_length: 
					return $"Слишком длинное Имя. Макс. {FIRST_NAME_MAX} символов.";
				case AuthenticateError.last_name_required: 
					return "Не заполненно поле Фамилия.";
				case AuthenticateError.last_name_min_length: 
					return $"Слишком короткая Фамилия. Мин. {SECOND_NAME_MIN} символов.";
				case AuthenticateError.last_name_max_length: 
					return $"Слишком длинная Фамилия. Макс. {SECOND_NAME_MAX} символов.";
				// A failed login gets one message that covers both the login and the password.
				case AuthenticateError.player_not_found: 
					return $"Неверный логин или пароль.";
			}

			// Returned for any value that has no case above, including a number cast to the enum
			// that names no member.
			return "ВНУТРЕННЯЯ ОШИБКА";
		}
	}
}
