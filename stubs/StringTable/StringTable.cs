// Stand-in for the program's hidden string table: each TextN() returns its own name, "TextN".
// The real strings are not part of this project.
namespace Resources
{
    internal static class StringTable
    {
        public static string Text0() { return "Text0"; }
        public static string Text1() { return "Text1"; }
        public static string Text2() { return "Text2"; }
        public static string Text3() { return "Text3"; }
        public static string Text4() { return "Text4"; }
        public static string Text5() { return "Text5"; }
        public static string Text6() { return "Text6"; }
        public static string Text7() { return "Text7"; }
        public static string Text8() { return "Text8"; }
        public static string Text9() { return "Text9"; }
        public static string Text10() { return "Text10"; }
        public static string Text11() { return "Text11"; }
        public static string Text12() { return "Text12"; }
        public static string Text13() { return "Text13"; }
        public static string Text14() { return "Text14"; }
        public static string Text15() { return "Text15"; }
        public static string Text16() { return "Text16"; }
        public static string Text17() { return "Text17"; }
        public static string Text18() { return "Text18"; }
        public static string Text19() { return "Text19"; }
        public static string Text20() { return "Text20"; }
        public static string Text21() { return "Text21"; }
        public static string Text22() { return "Text22"; }
        public static string Text23() { return "Text23"; }
        public static string Text24() { return "Text24"; }
        public static string Text25() { return "Text25"; }
        public static string Text26() { return "Text26"; }
        public static string Text27() { return "Text27"; }
        public static string Text28() { return "Text28"; }
        public static string Text29() { return "Text29"; }
        public static string Text30() { return "Text30"; }
        public static string Text31() { return "Text31"; }
        public static string Text32() { return "Text32"; }
        public static string Text46() { return "Text46"; }
        public static string Text66() { return "Text66"; }
        public static string Text69() { return "Text69"; }
        public static string Text70() { return "Text70"; }
        public static string Text71() { return "Text71"; }
        public static string Text72() { return "Text72"; }
        public static string Text73() { return "Text73"; }
        public static string Text74() { return "Text74"; }
        public static string Text75() { return "Text75"; }
        public static string Text76() { return "Text76"; }
        public static string Text77() { return "Text77"; }
        public static string Text78() { return "Text78"; }
        public static string Text79() { return "Text79"; }
        public static string Text80() { return "Text80"; }
        public static string Text81() { return "Text81"; }
        public static string Text82() { return "Text82"; }
        public static string Text83() { return "Text83"; }
        public static string Text84() { return "Text84"; }
        public static string Text85() { return "Text85"; }
        public static string Text86() { return "Text86"; }
        public static string Text87() { return "Text87"; }
        public static string Text88() { return "Text88"; }
        public static string Text89() { return "Text89"; }
        public static string Text90() { return "Text90"; }
        public static string Text91() { return "Text91"; }
        public static string Text92() { return "Text92"; }
        public static string Text93() { return "Text93"; }
        public static string Text94() { return "Text94"; }
        public static string Text95() { return "Text95"; }
        public static string Text96() { return "Text96"; }
    }
}
