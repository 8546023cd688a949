// Namespaces that BossGreenMantisScript (EnemySpace) and BossCrimsonBasicProjectileScript
// (EnemyEvents, FMOD_Audio) import; nothing is taken from them.
namespace EnemySpace { }
namespace EnemyEvents { }
namespace FMOD_Audio { }
