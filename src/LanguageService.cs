/*
 * Loads one string table per language from a Resources text asset and answers lookups from it.
 * LanguageService is made on first use of Instance and then builds its table from YUtil.Language;
 * GetStringByKey falls back to the caller's default, and UpdateText writes the string into a Text,
 * formatting it when arguments are given.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Language
{
	/// <summary>
	/// 一种语言的字符串表：Resources/Language/&lt;language&gt;.txt，每行一个 key=value
	/// </summary>
	public class LanguageInfo
	{
		public string language;
		private Dictionary<string, string> strings = new Dictionary<string, string>();

		public LanguageInfo(string language)
		{
			this.language = language;
			TextAsset table = Resources.Load("Language/" + language) as TextAsset;
			if (table == null) {
				Debug.LogError("LanguageInfo: no string table for " + language);
				return;
			}
			// Each line splits at its first '=': title=A=B gives key title and value A=B; lines
			// without '=' or starting with it are skipped, a later key overwrites an earlier one,
			// and a literal \n becomes a line break.
			foreach (string line in table.text.Split('\n')) {
				int index = line.IndexOf('=');
				if (index > 0) {
					strings[line.Substring(0, index).Trim()] = line.Substring(index + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
		}

		public bool TryGet(string key, out string value)
		{
			return strings.TryGetValue(key, out value);
		}
	}

	/// <summary>
	/// 当前语言的文字服务，YUtil 通过它取文字和刷新 Text
	/// </summary>
	public class LanguageService
	{
		private static LanguageService instance;
		public static LanguageService Instance
		{
			get
			{
				if (instance == null) {
					instance = new LanguageService();
				}
				return instance;
			}
		}

		public LanguageInfo Language = new LanguageInfo(YUtil.Language);

		//获取对应key的文字，没有时返回默认值
		public string GetStringByKey(string key, string defaultValue)
		{
			string value;
			if (Language != null && Language.TryGet(key, out value)) {
				return value;
			}
			return defaultValue;
		}

		//设置key的文字，有参数时按参数格式化
		public void UpdateText(Transform textTrans, string key, params object[] args)
		{
			Text text = textTrans.GetComponent<Text>();
			string str = GetStringByKey(key, string.Empty);
			text.text = args.Length > 0 ? string.Format(str, args) : str;
		}
	}
}
