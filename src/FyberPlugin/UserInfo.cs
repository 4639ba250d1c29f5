/*
 * Declares enumerations of user profile values such as connection type, marital status, education,
 * ethnicity and gender, with no methods or state.
 */
using UnityEngine;
using LitJson;

namespace FyberPlugin
{
    public enum UserConnection
	{
		wifi,
		three_g
	}
	public enum UserSexualOrientation
	{
		straight,
		bisexual,
		gay,
		unknown
	}
	public enum UserMaritalStatus
	{
		single,
		relationship,
		married,
		divorced,
		engaged
	}
	public enum UserEducation
	{
		/// <summary>
		/// Values are implicit from zero, so other is 0 and doctorate is 8.
		/// </summary>
		other,
		none,
		high_school,
		in_college,
		some_college,
		associates,
		bachelors,
		masters,
		doctorate
	}
	public enum UserEthnicity
	{
		asian,
		black,
		hispanic,
		indian,
		middle_eastern,
		native_american,
		pacific_islander,
		white,
		other
	}
	public enum UserGender
	{
		male,
		female,
		other
	}
}
