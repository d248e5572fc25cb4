namespace SteelAssaultCs.Engine.Objects.Enemies.FlameSpider {
    // A name the object table maps a level type to; nothing else in the code says what it does.
    class FlameSpider : GameObject { }
}
