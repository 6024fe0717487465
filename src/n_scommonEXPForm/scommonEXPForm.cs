using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using n_MyObject;
using n_MyIns;
using n_GVar;
using n_MyFileObject;
using n_UserFunctionIns;

namespace n_scommonEXPForm
{
	/// <summary>
	/// Chooser for one expression slot. It lists what fits the needed type (operators, variables,
	/// user functions and their parameters, module functions and variables) and takes a typed
	/// number or text. Run returns the slot's new text without its type, e.g. "@VAR a" or
	/// "@OPER ( ?int32 ) + ( ?int32 )"; cM and InnerNameList[sindex] name a chosen module member.
	/// </summary>
	public class scommonEXPForm : Form
	{
		public MyFileObject cM;
		public string[] InnerNameList;

		ListBox L;
		TextBox T;
		// Format of a typed value, null when the slot takes none.
		string Literal;
		List<string> Values = new List<string>();
		List<MyFileObject> Mods = new List<MyFileObject>();
		List<string> Inner = new List<string>();

		public scommonEXPForm()
		{
			Text = "请选择";
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 420);
			L = new ListBox();
			L.Dock = DockStyle.Fill;
			L.DoubleClick += delegate { DialogResult = DialogResult.OK; };
			Controls.Add(L);
			T = new TextBox();
			T.Dock = DockStyle.Top;
			Controls.Add(T);
			Button b = new Button();
			b.Text = "确定";
			b.Dock = DockStyle.Bottom;
			b.DialogResult = DialogResult.OK;
			Controls.Add(b);
		}

		protected void Clear(string vLiteral)
		{
			Values.Clear();
			Mods.Clear();
			Inner.Clear();
			L.Items.Clear();
			Literal = vLiteral;
			T.Visible = Literal != null;
			T.Text = "";
		}

		// Lists a choice; slots are shown as <type>, e.g. "<?int32> + <?int32>".
		protected void Add(string Value, string Show = null, MyFileObject m = null, string InnerName = null)
		{
			Values.Add(Value);
			Mods.Add(m);
			Inner.Add(InnerName);
			L.Items.Add(Show ?? Regex.Replace(Value.Substring(Value.IndexOf(' ') + 1), @"\( ([?*]\w+) \)", "<$1>"));
		}

		// Variables on the canvas of type t; a writable slot takes no constants.
		protected void AddVars(string t, bool Writable)
		{
			foreach (MyObject o in G.CGPanel.myModuleList.ModuleList) {
				GVar v = o as GVar;
				if (v != null && v.VarType == t && !(Writable && v.isConst)) Add("@VAR " + v.Name, v.Name);
			}
		}

		// A typed value wins over the list.
		protected string Choose()
		{
			if (ShowDialog() != DialogResult.OK) return null;
			if (Literal != null && T.Text != "") {
				L.ClearSelected();
				return "@WORD " + string.Format(Literal, T.Text);
			}
			return L.SelectedIndex < 0 ? null : Values[L.SelectedIndex];
		}

		public string Run(string RType, out int sindex, string NeedType, string ExpType, MyObject owner, string Value, bool isFloat)
		{
			string t = NeedType.Substring(1);
			bool w = NeedType[0] == '*';
			Clear(w || t == "void" ? null : t.EndsWith("char") || t.EndsWith("string") ? "\"{0}\"" : "{0}");
			if (ExpType == "@WORD") T.Text = Value;

			if (t == "void") {
				if (RType != null) Add(RType == "?void" ? "@FLOW 返回" : "@FLOW 返回 ( " + RType + " )");
				Add("@OPER ( *int32 ) = ( ?int32 )");
				Add("@OPER ( *bool ) = ( ?bool )");
			}
			if (NeedType == "?int32") {
				foreach (string o in "+ - * / %".Split(' ')) Add("@OPER ( ?int32 ) " + o + " ( ?int32 )");
				Add("@OPER 取负数 ( ?int32 )");
			}
			if (NeedType == "?bool") {
				Add("@WORD 真");
				Add("@WORD 假");
				foreach (string o in "= ≠ < ≤ > ≥".Split(' ')) Add("@OPER ( ?int32 ) " + o + " ( ?int32 )");
				Add("@OPER ( ?bool ) 并且 ( ?bool )");
				Add("@OPER ( ?bool ) 或者 ( ?bool )");
				Add("@OPER 不成立 ( ?bool )");
				Add("@OPERS ( ?Astring ) == ( ?Astring )");
				Add("@OPERS ( ?Astring ) != ( ?Astring )");
			}
			AddVars(t, w);

			// Parameters of the user function this chain belongs to.
			MyIns top = (MyIns)owner;
			while (top.PreIns != null) top = top.PreIns;
			if (top is UserFunctionIns) {
				string[] p = ((UserFunctionIns)top).UserName.Split(' ');
				for (int i = 1; i < p.Length - 1; i++)
					if (p[i] == "?" + t) Add("@VAR " + p[i + 1], p[i + 1]);
			}

			foreach (MyObject o in G.CGPanel.myModuleList.ModuleList) {
				// A user function "?int32 求和 ?int32 A 加 ?int32 B" is called as "@USER 求和 ( ?int32 ) 加 ( ?int32 )".
				UserFunctionIns u = o as UserFunctionIns;
				if (u != null && u.RType == NeedType) {
					string[] p = u.UserName.Split(' ');
					string v = "@USER";
					for (int i = 1; i < p.Length; i++) v += p[i].StartsWith("?") ? " ( " + p[i++] + " )" : " " + p[i];
					Add(v);
				}
				MyFileObject m = o as MyFileObject;
				if (m == null || m.ElementList == null) continue;
				// Element rows: tag, kind, inner name, then the names per language. A function
				// kind is function_<return type>[_<parameter type>...][_debug], and its name has
				// one "_" per parameter, e.g. "设置亮度为_" with kind function_void_int32.
				foreach (string[] e in m.ElementList) {
					if (e[2].StartsWith("OS_")) continue;
					List<string> k = new List<string>(e[1].Split('_'));
					k.Remove("debug");
					string name = e[m.GetLC()].Split('+')[0];
					if (k[0] == "function" && "?" + k[1] == NeedType) {
						string[] seg = name.Split('_');
						string v = "@MFUNC " + m.Name + " " + seg[0];
						for (int j = 1; j < seg.Length; j++) v += " ( ?" + (j + 1 < k.Count ? k[j + 1] : "int32") + " ) " + seg[j];
						Add(v.TrimEnd(' '), m.Name + "." + name, m, e[2]);
					}
					if (k[0] == "var" && k[1] == t) Add("@MVAR " + m.Name + " " + name, m.Name + "." + name, m, e[2]);
				}
			}

			string s = Choose();
			sindex = Math.Max(L.SelectedIndex, 0);
			cM = L.SelectedIndex < 0 ? null : Mods[sindex];
			InnerNameList = Inner.ToArray();
			return s;
		}
	}
}
