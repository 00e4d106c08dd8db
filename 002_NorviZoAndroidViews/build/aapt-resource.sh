#!/bin/sh
# Makes the C# Resource class (Xamarin's names, const ids) from Resources/ with Debian's aapt2.
# usage: aapt-resource.sh RESOURCES_DIR MANIFEST OUT_DIR   (writes OUT_DIR/Resource.designer.cs)
# aapt2, not aapt: aapt wants attr as type 0x01 and lower-case file names, while the code's
# pinned ids need anim at 0x7f01 and its layout/drawable names keep their capitals.
set -e
res=$1 manifest=$2 out=$3
rm -rf "$out/aapt"
mkdir -p "$out/aapt/java"
aapt2 compile --dir "$res" -o "$out/aapt/res.zip"
aapt2 link -I /usr/share/android-framework-res/framework-res.apk --manifest "$manifest" \
    -o "$out/aapt/res.apk" --java "$out/aapt/java" "$out/aapt/res.zip"
awk '
BEGIN {
    n["anim"] = "Animation"; n["bool"] = "Boolean"; n["color"] = "Color"; n["drawable"] = "Drawable"
    n["id"] = "Id"; n["layout"] = "Layout"; n["string"] = "String"; n["style"] = "Style"
    print "// Made by build/aapt-resource.sh from R.java; do not edit."
    print "[assembly: global::Android.Runtime.ResourceDesignerAttribute(\"NorviZo.Android.Resource\", IsApplication = true)]"
    print ""
    print "namespace NorviZo.Android"
    print "{"
    print "    public partial class Resource"
    print "    {"
}
/public static final class / && $5 != "R" {
    if (!($5 in n)) { print "aapt-resource.sh: no name for resource type " $5 > "/dev/stderr"; bad = 1; exit 1 }
    print "        public partial class " n[$5]
    print "        {"
}
/public static final int / { split($5, kv, /[=;]/); print "            public const int " kv[1] " = " kv[2] ";" }
/^  }/ { print "        }" }
END { if (!bad) { print "    }"; print "}" } }
' "$(find "$out/aapt/java" -name R.java)" > "$out/Resource.designer.cs.tmp"
mv "$out/Resource.designer.cs.tmp" "$out/Resource.designer.cs"
