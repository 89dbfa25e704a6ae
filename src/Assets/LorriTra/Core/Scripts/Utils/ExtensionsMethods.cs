/*
 * Extension and helper methods for UI rectangles, weighted random picks, transform path search,
 * reflection over types and fields, localization lookups, duration text and numeric smoothing. The
 * methods are independent of each other, except that RectTransformToScreenSpace shares a static
 * corner buffer and both Translate overloads go through LocalizationCH.
 */
using Assets.LorriTra.Core.Scripts.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.LorriTra.Core.Scripts.Utils
{
    public static class ExtensionsMethods
    {
        /// <summary>
        /// Corner buffer reused by RectTransformToScreenSpace to avoid allocating on each call.
        /// </summary>
        static Vector3[] v = new Vector3[4];

        /// <summary>
        /// Returns a rect in screen pixels whose origin is the top-left of the screen, with y
        /// growing downward.
        /// </summary>
        public static Rect RectTransformToScreenSpace(this RectTransform transform, bool overlayCanvas = false)
        {
            Rect rect = new Rect();
            if (overlayCanvas)
            {
                Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);

                // On an overlay canvas, world units are pixels; subtracting size times pivot moves
                // from the pivot to the bottom-left corner, e.g. a 100x50 rect with pivot (0.5,
                // 0.5) at (300, 200) starts at (250, 175).
                rect = new Rect((Vector2)transform.position - (size * transform.pivot), size);

                // Flips y to a top-left origin: on a 1080-high screen, the example gives 1080 -
                // 175 - 50 = 855.
                rect.position = new Vector2(rect.position.x, Screen.height - rect.position.y - size.y);
            }
            else
            {
                transform.GetWorldCorners(v);
                rect.position = Camera.main.WorldToScreenPoint(v[1]);
                // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right, so
                // index 3 minus index 1 gives a positive width and a negative height (screen y
                // grows upward), which the next line negates.
                rect.size = (Vector2)Camera.main.WorldToScreenPoint(v[3]) - rect.position;
                rect.height = -1 * rect.height;
                rect.position = new Vector2(rect.position.x, Screen.height - rect.position.y);
            }
            return rect;
        }

        public static void Play(this Animator anim, Enum enumType)
        {
            anim.Play(enumType + "");
        }

        /// <summary>
        /// Weighted random pick: draws a point between 0 and the total weight and returns the first
        /// element whose running weight sum passes it. With weights 1 and 3 (total 4), a draw of
        /// 2.5 picks the second element (running sums 1, then 4). An empty list gives default(T).
        /// </summary>
        public static T Rand<T>(this List<T> list, Func<T, double> selector)
        {
            var total = list.Sum(selector);
            var randPos = UnityEngine.Random.Range(0f, (float)total);
            double progress = 0;
            return list.Find(weight =>
            {
                progress += selector(weight);
                return progress > randPos;
            });
        }

        /// <summary>
        /// Returns the slash-separated path from aParent to a descendant named aName: null when
        /// aParent is null, "" when nothing matches, and the first match in depth-first order
        /// otherwise.
        /// </summary>
        public static string FindChildPathByRecursion(this Transform aParent, string aName)
        {
            if (aParent == null) return null;
            if (aParent.Find(aName) != null)
                return aName;
            foreach (Transform child in aParent)
            {
                var result = FindChildPathByRecursion(child, aName);
                if (!string.IsNullOrEmpty(result))
                {
                    // Each level prefixes its child's name on the way back: C found under B under
                    // A gives "C" at B, then "B/C", then "A/B/C" at the top call.
                    aName = child.name;
                    return aName + "/" + result;
                }
            }
            return "";
        }

        public static double MsToSReadable(this double val)
        {
            // Converts milliseconds to seconds floored to one decimal: 1234 becomes 12.34, then
            // 12, then 1.2.
            return Math.Floor((val / 1000) * 10) / 10;
        }

        public static T GetAttributeOfType<T>(this Enum enumVal) where T : System.Attribute
        {
            var type = enumVal.GetType();
            var memInfo = type.GetMember(enumVal.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(T), false);
            // Returns the first matching attribute on the enum member, or null when there is none.
            return (attributes.Length > 0) ? (T)attributes[0] : default;
        }

        private static double GetRandomDouble(double min, double max)
        {
            System.Random rand = new System.Random();
            return min + (rand.NextDouble() * (max - min));
        }

        public static bool CanBeLayoutChild(this RectTransform transform)
        {
            LayoutElement layoutElement = transform.GetComponent<LayoutElement>();
            return layoutElement == null || !layoutElement.ignoreLayout;
        }

        public static List<Type> GetAllInheritedTypes(this Type baseClass)
        {
            List<Type> inheritedClass = new List<Type> { };
            // Lists only concrete subclasses declared in the assembly that defines baseClass.
            var subClasses = Assembly.GetAssembly(baseClass).GetTypes().Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(baseClass));
            foreach (var myType in subClasses)
            {
                inheritedClass.Add(myType);
            }
            return inheritedClass;
        }

        public static bool IsSubclassOfRawGeneric(this Type toCheck, Type generic)
        {
            // Walks the base-type chain comparing generic definitions, so a class deriving from
            // List<int> matches typeof(List<>); toCheck itself is tested first.
            while (toCheck != null && toCheck != typeof(object))
            {
                var cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        public static string AddJsonField(this string toAdd, string key, string value)
        {
            // Inserts at index 1, just after the opening brace, and ends with a comma so the
            // object's first field follows: {"a":1} becomes {, a newline, then "k":"v","a":1}.
            return toAdd.Insert(1, "\n" +
                $"  \"{key}\":\"{value}\",");
        }
        public static DateTime Now(this DateTime t)
        {
            return DateTime.Now;
        }

        public static string Translate(this string key)
        {
            return LocalizationCH.GetTranslation(key);
        }

        public static string RemoveNonBMPCharacters(this string str)
        {
            // \p{Cs} matches UTF-16 surrogate code units, so characters outside the Basic
            // Multilingual Plane, such as most emoji, are removed.
            return Regex.Replace(str, @"\p{Cs}", "");
        }
        public static string Translate(this string key, params object[] parameters)
        {
            string translation = LocalizationCH.GetTranslation(key);
            if (parameters == null)
            {
                return translation;
            }
            for (int i = 0; i < parameters.Length; i++)
            {
                // Each non-null argument i replaces every "{i}" placeholder: "Score {0}" with 5
                // gives "Score 5". A null argument leaves its placeholder unchanged.
                if (parameters[i] != null)
                {
                    translation = translation.Replace("{" + i + "}", parameters[i].ToString());
                }
            }
            return translation;
        }

        public static bool HasTranslation(this string key)
        {
            return LocalizationCH.HasKey(key);
        }

        /// <summary>
        /// Adds to result each non-null value of a field matching flags whose type fits TInstance.
        /// With multipleLevel it recurses into each value's runtime type, and with allowList it
        /// also reads List&lt;T&gt; fields whose element type fits, skipping the result list
        /// itself, null items and items already collected.
        /// </summary>
        public static void GetAllNestedInstances<TInstance>(this Type myType, List<TInstance> result, object obj, BindingFlags flags, bool multipleLevel, bool allowList = false)
        {
            FieldInfo[] myFields = myType.GetFields(flags);
            for (int i = 0; i < myFields.Length; i++)
            {
                if (typeof(TInstance).IsAssignableFrom(myFields[i].FieldType))
                {
                    var value = myFields[i].GetValue(obj);
                    if (value != null)
                    {
                        result.Add((TInstance)value);
                        if (multipleLevel)
                        {
                            GetAllNestedInstances(value.GetType(), result, value, flags, true, allowList);
                        }
                    }
                }

                if (allowList && myFields[i].FieldType.IsGenericType && myFields[i].FieldType.GetGenericTypeDefinition() == typeof(List<>) && typeof(TInstance).IsAssignableFrom(myFields[i].FieldType.GetGenericArguments()[0]))
                {
                    var list = (IList)myFields[i].GetValue(obj);
                    if (!object.Equals(list, result))
                    {
                        if (list != null)
                        {
                            for (int j = 0; j < list.Count; j++)
                            {
                                TInstance value = (TInstance)list[j];
                                if (list[j] != null && !result.Contains(value))
                                {
                                    result.Add(value);
                                    if (multipleLevel)
                                    {
                                        // This call leaves allowList at its false default, so
                                        // lists inside list items are not scanned.
                                        GetAllNestedInstances(value.GetType(), result, value, flags, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        internal static bool IsValidDate(DateTime date)
        {
            try
            {
                // A date counts as valid when its default string form parses back with
                // DateTime.TryParse; any exception is logged and reported as false.
                return CanBeParsed(date.ToString());
            }
            catch (Exception e)
            {
                Debug.LogError($"Unable to parse DateTime: {e}");

                return false;
            }
        }

        private static bool CanBeParsed(string dateString)
        {
            return DateTime.TryParse(dateString, out _);
        }
        /// <summary>
        /// Gives e.g. "1d 2h 5s " for 1 day, 2 hours, 0 minutes and 5 seconds: zero parts are
        /// skipped, each part keeps a trailing space, days ignore the display flags, and an
        /// all-zero span gives "".
        /// </summary>
        public static string TimeSpanToStringWithExplicitUnits(this TimeSpan ts, bool displayMS = true, bool displayS = true, bool displayM = true, bool displayH = true)
        {
            string cd = "";
            if(ts.Days > 0)
            {
                cd = ts.Days + "d ";
            }
            if (ts.Hours > 0 && displayH)
            {
                cd = cd + ts.Hours + "h ";
            }
            if (ts.Minutes > 0 && displayM)
            {
                cd = cd + ts.Minutes + "m ";
            }
            if (ts.Seconds > 0 && displayS)
            {
                cd = cd + ts.Seconds + "s ";
            }
            if (ts.Milliseconds > 0 && displayMS)
            {
                cd = cd + ts.Milliseconds + "ms ";
            }

            return cd;
        }

        public enum FormatType
        {
            Column
        }

        public enum FormatConfig
        {
            NoMajWithJustSDateInStringFormat
        }

        /// <summary>
        /// A duration as a clock reading: minutes and seconds ("05:30"), hours first when there are some ("1:05:30").
        /// </summary>
        public static string FormatForPie(this TimeSpan time, FormatType type, FormatConfig config)
        {
            // TotalHours includes days, so 26 hours 5 minutes gives "26:05:00"; below one hour, 5
            // minutes 30 seconds gives "05:30".
            return time.TotalHours >= 1
                ? string.Format("{0}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds)
                : string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }

        /// <summary>
        /// Moves current toward target like a critically damped spring and updates currentVelocity
        /// for the next call. smoothTime is roughly the time needed to reach the target, and
        /// maxSpeed limits how far one step may reach: at most maxSpeed times smoothTime.
        /// </summary>
        public static double SmoothDamp(this double current, double target, ref double currentVelocity, double smoothTime, double maxSpeed, double deltaTime)
        {
            smoothTime = Math.Max(0.0001, smoothTime);
            double omega = 2.0 / smoothTime;
            double x = omega * deltaTime;
            // Cubic approximation of e^-x, the decay factor for this step.
            double exp = 1.0 / (1.0 + x + 0.479999989271164 * x * x + 0.234999999403954 * x * x * x);
            double change = current - target;
            double originalTo = target;
            double maxChange = maxSpeed * smoothTime;
            double clampedChange = change < -maxChange ? -maxChange : (change > maxChange ? maxChange : change);
            target = current - clampedChange;
            double temp = (currentVelocity + omega * clampedChange) * deltaTime;
            currentVelocity = (currentVelocity - omega * temp) * exp;
            double output = target + (clampedChange + temp) * exp;
            // If the result passed the goal in the direction of travel, it is pinned to the goal
            // and the velocity becomes zero.
            if ((originalTo - current > 0.0) == (output > originalTo))
            {
                output = originalTo;
                currentVelocity = (output - originalTo) / deltaTime;
            }

            // Rounds to three decimals, then snaps to the goal when within 0.1, so 9.95 heading to
            // 10 returns 10 and the motion ends after finitely many steps.
            output = Math.Round(output, 3);
            if (Math.Abs(originalTo - output) < 0.1)
            {
                output = originalTo;
            }
            return output;
        }
    }
}
