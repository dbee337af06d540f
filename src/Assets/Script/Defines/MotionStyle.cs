public enum MotionStyle
{
	DEFAULT,  //!< 何も無しのデフォルト
	PATTERN1, //!< 丸影を出すパターン
	PATTERN2,  //!< ちょっとゆっくり動かしてから近づいて来るパターン、出て来た時に丸影出す、攻撃の時にとりあえず本体360°回転
	SPECIAL
}
